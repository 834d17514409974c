// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenColor, TweenPosition, TweenScale, TweenVolume):
// once enabled, a tween waits its delay, moves from `from` to `to` over its duration (game time, or
// unscaled time when ignoreTimeScale), applies the value to its target each frame and then disables itself.
using System.Linq;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float delay;
    public float duration = 1f;
    public bool ignoreTimeScale = true;

    bool mStarted;
    float mWait;
    float mFactor;

    protected abstract void OnUpdate(float factor);

    protected void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mWait = delay;
            delta = 0f;
        }
        if (mWait > 0f)
        {
            mWait -= delta;
            if (mWait > 0f) return;
            delta = -mWait;
        }
        mFactor += duration == 0f ? 1f : delta / duration;
        if (mFactor >= 1f)
        {
            mFactor = 1f;
            OnUpdate(1f);
            enabled = false;
        }
        else OnUpdate(mFactor);
    }

    // Back to the start value; the tween runs again (from its delay) while enabled.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = 0f;
        OnUpdate(0f);
    }

    // Gets or adds the tween on the object and starts it over the given duration.
    public static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.enabled = true;
        return comp;
    }
}

// Alpha of the object's widget or panel, else of its SpriteRenderer, else of a widget below it (as NGUI);
// until one exists the value is only kept.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;
    SpriteRenderer mSr;
    float mAlpha = 1f;

    // Looks for the target without adding one to a placeholder.
    void Cache()
    {
        if (mRect != null || mSr != null) return;
        mRect = GetComponent<UIRect>();
        if (mRect == null) mSr = gameObject.GetComponents<SpriteRenderer>().FirstOrDefault();
        if (mRect == null && mSr == null) mRect = GetComponentInChildren<UIRect>();
    }

    public float value
    {
        get
        {
            Cache();
            if (mRect != null) return mRect.alpha;
            if (mSr != null) return mSr.color.a;
            return mAlpha;
        }
        set
        {
            Cache();
            mAlpha = value;
            if (mRect != null) mRect.alpha = value;
            else if (mSr != null) { Color c = mSr.color; c.a = value; mSr.color = c; }
        }
    }

    protected override void OnUpdate(float factor) { value = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.value;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.OnUpdate(1f);
            comp.enabled = false;
        }
        return comp;
    }
}

// Color of the object's widget, else of its SpriteRenderer (looked up without adding one).
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        Color c = new Color(Mathf.Lerp(from.r, to.r, factor), Mathf.Lerp(from.g, to.g, factor),
            Mathf.Lerp(from.b, to.b, factor), Mathf.Lerp(from.a, to.a, factor));
        UIWidget widget = gameObject.GetComponents<UIWidget>().FirstOrDefault();
        SpriteRenderer sr = gameObject.GetComponents<SpriteRenderer>().FirstOrDefault();
        if (widget != null) widget.color = c;
        else if (sr != null) sr.color = c;
    }
}

// The transform's localPosition.
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }
}

// The transform's localScale.
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor) { transform.localScale = Vector3.Lerp(from, to, factor); }
}

// Volume of the object's AudioSource; as in NGUI the source is switched off while (nearly) silent.
public class TweenVolume : UITweener
{
    public float from = 1f;
    public float to = 1f;

    AudioSource mSource;

    public AudioSource audioSource
    {
        get
        {
            if (mSource == null) mSource = GetComponent<AudioSource>();
            return mSource;
        }
    }

    public float value
    {
        get { return audioSource != null ? mSource.volume : 0f; }
        set { if (audioSource != null) mSource.volume = value; }
    }

    protected override void OnUpdate(float factor)
    {
        value = Mathf.Lerp(from, to, factor);
        if (audioSource != null) mSource.enabled = mSource.volume > 0.01f;
    }

    // Fading in (re)starts the source, as NGUI does.
    public static TweenVolume Begin(GameObject go, float duration, float targetVolume)
    {
        TweenVolume comp = Begin<TweenVolume>(go, duration);
        comp.from = comp.value;
        comp.to = targetVolume;
        if (targetVolume > 0f && comp.audioSource != null)
        {
            comp.audioSource.enabled = true;
            comp.audioSource.Play();
        }
        return comp;
    }
}
