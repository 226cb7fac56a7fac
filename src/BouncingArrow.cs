using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The help arrows that bob beside a part of the HUD to point the player at it, one for each
/// HelpArrowTypeID but None. Enable shows the one asked for and hides the others, so None hides
/// them all.
/// </summary>
public class BouncingArrow : MonoBehaviour
{
    private const float k_bounceHeight = 20f;
    private const float k_bouncesPerSecond = 2f;

    private static Dictionary<HelpArrowTypeID, BouncingArrow> s_arrows = new Dictionary<HelpArrowTypeID, BouncingArrow>();

    private float m_time;

    public static void Enable(HelpArrowTypeID arrowID)
    {
        foreach (KeyValuePair<HelpArrowTypeID, BouncingArrow> arrow in s_arrows)
        {
            if (arrow.Value != null) { arrow.Value.gameObject.SetActive(arrow.Key == arrowID); }
        }

        BouncingArrow shown;
        if (arrowID != HelpArrowTypeID.None && !(s_arrows.TryGetValue(arrowID, out shown) && shown != null))
        {
            s_arrows[arrowID] = new GameObject("BouncingArrow_" + arrowID).AddComponent<BouncingArrow>();
        }
    }

    public static void Disable(HelpArrowTypeID arrowID)
    {
        BouncingArrow arrow;
        if (s_arrows.TryGetValue(arrowID, out arrow) && arrow != null)
        {
            arrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The arrows point into the scene being left, so they go with it.
    /// </summary>
    public static void SceneExitCleanup()
    {
        foreach (BouncingArrow arrow in s_arrows.Values)
        {
            if (arrow != null) { Destroy(arrow.gameObject); }
        }
        s_arrows.Clear();
    }

    /// <summary>
    /// Rises k_bounceHeight from its resting place and falls back, k_bouncesPerSecond times a
    /// second.
    /// </summary>
    void Update()
    {
        m_time += Time.deltaTime;
        float phase = (m_time * k_bouncesPerSecond) % 1f;
        float height = phase < 0.5f ? 2f * phase : 2f - 2f * phase;
        transform.localPosition = new Vector3(0f, k_bounceHeight * height, 0f);
    }
}
