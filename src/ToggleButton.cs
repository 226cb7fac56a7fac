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

    // NGUI sends OnClick to the object tapped.
    public void OnClick()
    {
        Turn(!isOn);
    }
}
