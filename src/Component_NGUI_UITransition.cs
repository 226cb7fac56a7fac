using UnityEngine;

/// <summary>
/// Shows and hides a panel of the NGUI layout: showing makes its object active, hiding makes it
/// inactive.
/// </summary>
public class Component_NGUI_UITransition : MonoBehaviour
{
    /// <summary>
    /// The panel starts hidden, as the scene held it, until it is shown.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(false);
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
        gameObject.SetActive(true);
    }

    public void Hide()
    {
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
