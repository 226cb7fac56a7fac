using UnityEngine;

/// <summary>
/// Shows and hides a panel of the NGUI layout: showing makes its object active, hiding makes it
/// inactive.
/// </summary>
public class Component_NGUI_UITransition : MonoBehaviour
{
    bool m_shown;

    /// <summary>
    /// The panel starts hidden, as the scene held it, until it is shown: a Show that wakes it
    /// keeps it showing.
    /// </summary>
    void Awake()
    {
        if (!m_shown) { gameObject.SetActive(false); }
    }

    public bool IsShowing
    {
        get { return gameObject.activeSelf; }
    }

    /// <summary>
    /// dissolve picks the fade-in. Nothing is drawn here, so the panel shows at once either way.
    /// </summary>
    public void Show(bool dissolve = true)
    {
        m_shown = true;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_shown = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides without the fade-out; with nothing drawn, Hide is as quick.
    /// </summary>
    public void HideImmediate()
    {
        Hide();
    }
}
