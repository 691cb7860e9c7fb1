// Stand-in for NGUI's tweens: while enabled, each moves its value from `from` to `to` over `duration`, then turns itself off.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public bool ignoreTimeScale = true;
    float elapsed;

    public void ResetToBeginning()
    {
        elapsed = 0f;
        Sample(0f);
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        // ignoreTimeScale is not read in this stub, so time always comes from Time.deltaTime,
        // unlike NGUI, which steps the tween in real time when the flag is set.
        elapsed += Time.deltaTime;
        if (elapsed < delay) {
            return;
        }
        float factor = duration > 0f ? Mathf.Min((elapsed - delay) / duration, 1f) : 1f;
        Sample(factor);
        if (factor >= 1f) {
            enabled = false;
        }
    }

    protected abstract void Sample(float factor);

    protected static Vector3 Lerp(Vector3 from, Vector3 to, float factor)
    {
        return from + (to - from) * factor;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Lerp(from, to, factor);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localRotation = Quaternion.Euler(Lerp(from, to, factor));
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) {
            widget.alpha = from + (to - from) * factor;
        }
    }
}
