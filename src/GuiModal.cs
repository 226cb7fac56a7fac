using System;
using UnityEngine;

/// <summary>
/// A modal that GuiManager shows: its labels, its buttons and the callbacks they run. A button's
/// handler closes the modal and then runs the button's callback; Event_Close, the close button,
/// runs the callback for closing without a choice.
/// </summary>
public class GuiModal : MonoBehaviour
{
    public UILabel Label_Header;
    public UILabel Label_Body;
    public UILabel Label_Button1;
    public UILabel Label_Button2;
    public GameObject Button2;
    public GameObject CloseButton;
    public Component_NGUI_DrawnObjectIcon DrawnIcon;

    [NonSerialized] public Action m_onButton1;
    [NonSerialized] public Action m_onButton2;
    [NonSerialized] public Action m_onClosed;
    [NonSerialized] public bool m_pausesGame;
    [NonSerialized] public string m_iconPrefabName;
    [NonSerialized] public bool m_iconFillScale;

    /// <summary>
    /// Draws the icon, if it has one, and logs what the modal says.
    /// </summary>
    public void Show()
    {
        DrawnIcon.gameObject.SetActive(m_iconPrefabName != null);
        if (m_iconPrefabName != null)
        {
            DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(m_iconPrefabName), DrawnIcon, m_iconFillScale);
        }

        Debug.Log(name + ": " + Label_Header.text + " | " + Label_Body.text + " | [" + Label_Button1.text + "]" + (Button2.activeSelf ? " [" + Label_Button2.text + "]" : string.Empty));
    }

    public void Event_Button1()
    {
        Close(m_onButton1);
    }

    public void Event_Button2()
    {
        Close(m_onButton2);
    }

    public void Event_Close()
    {
        Close(m_onClosed);
    }

    /// <summary>
    /// A modal that waits its turn, or has closed, is inactive and takes no taps.
    /// </summary>
    private void Close(Action callback)
    {
        if (!gameObject.activeSelf) { return; }

        Singleton<GuiManager>.Instance.ModalClosed(this);
        if (callback != null) { callback(); }
    }
}
