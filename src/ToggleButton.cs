using UnityEngine;

/// <summary>
/// A settings button that is on or off and shows the look that matches. A tap turns it over;
/// the modal's handler for it then reads isOn as the new value.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    public GameObject m_onLook;
    public GameObject m_offLook;

    public bool isOn { get; private set; }

    public void Turn(bool on)
    {
        isOn = on;
        m_onLook.SetActive(on);
        m_offLook.SetActive(!on);
    }

    public void TurnOn()
    {
        Turn(true);
    }

    /// <summary>
    /// The modal's handler that the scene wired to the tap.
    /// </summary>
    [System.NonSerialized] public System.Action m_onTapped;

    // NGUI sends OnClick to the object tapped.
    public void OnClick()
    {
        Turn(!isOn);
        if (m_onTapped != null) { m_onTapped(); }
    }
}
