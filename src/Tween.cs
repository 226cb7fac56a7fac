using System.Collections;
using UnityEngine;

/// <summary>
/// Short animations that run on an object and leave it as it was: a punch swells the object's
/// scale and lets it settle back; a camera shake jolts the camera about and lets it come to rest.
/// Each runs as a Tween component on the animated object, under a name: starting a tween of a
/// name that is already running on the object starts that one over.
/// </summary>
public class Tween : MonoBehaviour
{
    // At its peak a punch of amount 1 makes the object this much bigger.
    private const float k_punchGrowth = 0.2f;
    private const float k_shakeSeconds = 0.5f;

    private string m_tweenName;
    private Vector3 m_restingScale;
    private Vector3 m_restingPosition;

    public static void PunchScale(GameObject target, string tweenName, float amount = 1f, float seconds = 0.3f)
    {
        Tween tween = Begin(target, tweenName);
        tween.StartCoroutine(tween.Coroutine_Punch(amount, seconds));
    }

    public static void ShakeCamera(float amount)
    {
        Tween tween = Begin(CameraManager.Camera.gameObject, "ShakeCamera");
        tween.StartCoroutine(tween.Coroutine_Shake(amount, k_shakeSeconds));
    }

    private static Tween Begin(GameObject target, string tweenName)
    {
        foreach (Tween running in target.GetComponents<Tween>())
        {
            if (running.m_tweenName == tweenName)
            {
                running.StopAllCoroutines();
                return running;
            }
        }

        Tween tween = target.AddComponent<Tween>();
        tween.m_tweenName = tweenName;
        tween.m_restingScale = target.transform.localScale;
        tween.m_restingPosition = target.transform.localPosition;
        return tween;
    }

    /// <summary>
    /// Grows evenly to its peak halfway through, then shrinks back the same way.
    /// </summary>
    private IEnumerator Coroutine_Punch(float amount, float seconds)
    {
        for (float time = 0f; time < seconds; time += Time.deltaTime)
        {
            float half = time / seconds < 0.5f ? 2f * time / seconds : 2f - 2f * time / seconds;
            transform.localScale = m_restingScale * (1f + k_punchGrowth * amount * half);
            yield return null;
        }
        transform.localScale = m_restingScale;
        Destroy(this);
    }

    /// <summary>
    /// Each frame a jolt of up to amount in any direction, smaller as the shake dies away.
    /// </summary>
    private IEnumerator Coroutine_Shake(float amount, float seconds)
    {
        for (float time = 0f; time < seconds; time += Time.deltaTime)
        {
            float reach = amount * (1f - time / seconds);
            transform.localPosition = m_restingPosition + new Vector3(Random.Range(-reach, reach), Random.Range(-reach, reach), 0f);
            yield return null;
        }
        transform.localPosition = m_restingPosition;
        Destroy(this);
    }
}
