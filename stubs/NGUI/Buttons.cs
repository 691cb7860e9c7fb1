// Stand-in for NGUI's button, event delegates and tools: a click the host sends runs the button's delegates.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray()) {
            del.callback();
        }
    }
}

public class UIButton : UnityEngine.MonoBehaviour
{
    /// <summary>The button whose delegates are running.</summary>
    public static UIButton current;

    public string normalSprite = string.Empty;
    public string hoverSprite = string.Empty;
    public string pressedSprite = string.Empty;
    public string disabledSprite = string.Empty;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // Sent by the host, as NGUI sends it; a disabled button does nothing.
    void OnClick()
    {
        if (!enabled) {
            return;
        }
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public static class NGUITools
{
    /// <summary>Both ends included.</summary>
    public static int RandomRange(int min, int max)
    {
        return UnityEngine.Random.Range(min, max + 1);
    }
}
