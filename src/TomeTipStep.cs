/// <summary>
/// Holds one page of a tip: localization keys for the header and body, optional speaker and
/// focal-object prefab names, a help arrow and the page number. Header and Text look up their keys
/// again on every read.
/// </summary>
public class TomeTipStep
{
    public HelpArrowTypeID ArrowID;

    public int PageNumber;

    public string m_locKey_header = string.Empty;
    public string m_locKey_body = string.Empty;

    public string SpeakerPrefab = string.Empty;
    public string FocalObjectPrefab = string.Empty;

    public TomeTipStep(string speakerPrefab, string focalObjectPrefab, HelpArrowTypeID arrowID, string locKeyHeader, string locKeyText, int pageNumber)
    {
        m_locKey_header = locKeyHeader;
        m_locKey_body = locKeyText;

        SpeakerPrefab = speakerPrefab;
        FocalObjectPrefab = focalObjectPrefab;
        ArrowID = arrowID;
        PageNumber = pageNumber;
    }

    public string Header
    {
        get
        {
            // An empty key returns an empty string without a lookup.
            return m_locKey_header == string.Empty ? string.Empty : I2.Loc.ScriptLocalization.Get(m_locKey_header);
        }
    }

    public string Text
    {
        get
        {
            return m_locKey_body == string.Empty ? string.Empty : I2.Loc.ScriptLocalization.Get(m_locKey_body);
        }
    }

    public bool HasSpeaker
    {
        get
        {
            // An empty string means no speaker, and HasFocalObject uses the same rule; a null
            // prefab name counts as present.
            return SpeakerPrefab != string.Empty;
        }
    }

    public bool HasFocalObject
    {
        get
        {
            return FocalObjectPrefab != string.Empty;
        }
    }
}
