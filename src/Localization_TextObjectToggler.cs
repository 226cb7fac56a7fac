using UnityEngine;

/// <summary>
/// A piece of translated text on screen, kept in one label.
/// </summary>
public class Localization_TextObjectToggler : MonoBehaviour
{
    public UILabel m_label;

    public string GetText()
    {
        return m_label.text;
    }

    public void SetText(string text)
    {
        m_label.text = text;
    }
}
