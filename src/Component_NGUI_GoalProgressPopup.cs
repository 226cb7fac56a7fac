using UnityEngine;

/// <summary>
/// The popup over a goal button that tells of the goal's progress. It stays active but fully
/// transparent; Show fills it in and makes it visible for k_showSeconds.
/// </summary>
[RequireComponent(typeof(UIWidget))]
public class Component_NGUI_GoalProgressPopup : MonoBehaviour
{
    const float k_showSeconds = 2f;

    public UILabel m_countLabel;
    public GameObject m_completeCheck;

    public void Show(string countLabelText, bool goalComplete)
    {
        m_countLabel.text = countLabelText;
        m_completeCheck.SetActive(goalComplete);
        GetComponent<UIWidget>().alpha = 1f;

        // A second Show while visible starts the time again.
        CancelInvoke("Fade");
        Invoke("Fade", k_showSeconds);
    }

    void Fade()
    {
        GetComponent<UIWidget>().alpha = 0f;
    }
}
