// Stand-in for NGUI's widgets, panels, stretch and anchor: plain data, sized and placed against the screen, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { Center, Left, Right }

    public Color color = new Color(1f, 1f, 1f, 1f);
    public int depth;
    public int width = 100;
    public int height = 100;
    public Pivot pivot;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 16;
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 720;
    public int manualHeight = 1280;
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

/// <summary>Sizes its object's widget to a share of the screen each frame.</summary>
public class UIStretch : MonoBehaviour
{
    public enum Style { None, Both }

    public Camera uiCamera;
    public Style style;
    public Vector2 relativeSize = new Vector2(1f, 1f);

    void Update()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null || style != Style.Both) {
            return;
        }
        widget.width = Mathf.RoundToInt(Screen.width * relativeSize.x);
        widget.height = Mathf.RoundToInt(Screen.height * relativeSize.y);
    }
}

/// <summary>Places its object at a share of the screen away from a side of it each frame.</summary>
public class UIAnchor : MonoBehaviour
{
    public enum Side { Center, TopLeft }

    public Camera uiCamera;
    public Side side;
    public Vector2 relativeOffset;

    void Update()
    {
        Vector3 point = side == Side.TopLeft ? new Vector3(0f, Screen.height, 0f) : new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        point.x += relativeOffset.x * Screen.width;
        point.y += relativeOffset.y * Screen.height;
        Vector3 world = uiCamera != null ? uiCamera.ScreenToWorldPoint(point) : point;
        transform.position = new Vector3(world.x, world.y, transform.position.z);
    }
}
