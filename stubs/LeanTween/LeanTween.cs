// Stand-in for LeanTween, the tweening library: each tween is a coroutine on a "~LeanTween" object made on first
// use; it advances by Time.deltaTime from the frame after it was made, calls onUpdate and sets what it moves each
// frame, and calls onComplete at the end. A tween whose object is destroyed stops without its callbacks.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens run as coroutines on one driver object. setEase picks one of these five curves, far fewer
/// than the real LeanTweenType offers, and Ease maps progress from 0 to 1 through it: easeOutCubic
/// at 0.5 gives 0.875.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeInOutCubic,
    easeInOutQuad,
    easeOutBack
}

public class LeanTween : MonoBehaviour
{
    static LeanTween s_driver;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var d = new LTDescr(gameObject, time);
        d.m_apply = r =>
        {
            if (d.m_onUpdate != null)
                d.m_onUpdate(from + (to - from) * r);
        };
        return Add(d);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.position;
        return Add(new LTDescr(gameObject, time) { m_apply = r => t.position = from + (to - from) * r });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localPosition;
        return Add(new LTDescr(gameObject, time) { m_apply = r => t.localPosition = from + (to - from) * r });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localScale;
        return Add(new LTDescr(gameObject, time) { m_apply = r => t.localScale = from + (to - from) * r });
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr(null, delayTime) { m_onComplete = callback });
    }

    static LTDescr Add(LTDescr d)
    {
        if (s_driver == null)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            s_driver = go.AddComponent<LeanTween>();
        }
        s_driver.StartCoroutine(Run(d));
        return d;
    }

    static IEnumerator Run(LTDescr d)
    {
        do
        {
            yield return null;
        }
        while (!d.Advance(Time.deltaTime));
    }
}

public class LTDescr
{
    readonly GameObject m_target;
    readonly float m_time;
    float m_passed;
    LeanTweenType m_ease = LeanTweenType.linear;
    internal Action<float> m_apply;
    internal Action<float> m_onUpdate;
    internal Action m_onComplete;

    internal LTDescr(GameObject target, float time)
    {
        m_target = target;
        m_time = time;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        m_ease = easeType;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        m_onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        m_onComplete = onComplete;
        return this;
    }

    /// <summary>Moves the tween on by dt seconds; true when it is over.</summary>
    internal bool Advance(float dt)
    {
        if (!ReferenceEquals(m_target, null) && m_target == null)
            return true;
        m_passed += dt;
        float t = m_time > 0f ? Mathf.Min(m_passed / m_time, 1f) : 1f;
        if (m_apply != null)
            m_apply(Ease(t));
        if (t < 1f)
            return false;
        if (m_onComplete != null)
            m_onComplete();
        return true;
    }

    float Ease(float t)
    {
        switch (m_ease)
        {
            case LeanTweenType.easeOutCubic:
                t -= 1f;
                return t * t * t + 1f;
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case LeanTweenType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeOutBack:
                t -= 1f;
                return t * t * (2.70158f * t + 1.70158f) + 1f;
            default:
                return t;
        }
    }
}
