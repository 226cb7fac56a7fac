/*
 * Shows a paged tip dialog. SetData draws the current step's optional speaker and focal-object
 * icons, the header, the page counter, the text and the navigation arrows. Tapped and
 * PreviousTapped move the held TomeTip forward or back and then redraw. When Tapped advances past
 * the last page, the dialog hides through its transitioner and tells the tip it has finished.
 */
using UnityEngine;

public class NGUI_TomeTipDialog : MonoBehaviour
{
    public Component_NGUI_DrawnObjectIcon m_drawnSpeaker;
    public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

    public UILabel m_label_focusObject = null;

    public GameObject m_obj_textWide;
    public UILabel    m_label_textWide;

    public GameObject m_obj_textNarrow;
    public UILabel    m_label_textNarrow;

    public UILabel m_label_header;

    public GameObject m_obj_pageCount;
    public UILabel    m_label_pageCount;

    public GameObject m_obj_nextArrow;
    public GameObject m_obj_doneCheckmark;
    public GameObject m_obj_prevArrow;

    public Component_NGUI_UITransition m_transitioner;
    
    public TomeTip m_currentTomeTip;

    public bool IsShowing
    {
        get { return m_transitioner.IsShowing; }
    }

    /// <summary>
    /// Stores the tip so later taps act on it, then builds the view from its CurrentStep.
    /// </summary>
    public void SetData(TomeTip tomeTip)
    {
        m_currentTomeTip = tomeTip;
        var tomeTipStep = tomeTip.CurrentStep;

        if (tomeTipStep.HasSpeaker)
        {
            DrawnObject drawnSpeaker = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(tomeTipStep.SpeakerPrefab), m_drawnSpeaker, fillScale: true, scaleBackPixels: true, renderQueueModifier: RenderQueueModifierID.FRONT );

            if(drawnSpeaker.IsABeing)
            {
                // Only a positive x scale is negated, so the result always faces left: x 1.5
                // becomes -1.5, while -1.5 stays as it is.
                if(drawnSpeaker.transform.localScale.x > 0)
                {
                    // flip the character for proper framing in the UI
                    drawnSpeaker.transform.localScale = new Vector3(-1 * drawnSpeaker.transform.localScale.x, drawnSpeaker.transform.localScale.y, drawnSpeaker.transform.localScale.z);
                }
            }
        }

        // Hidden when the step has no speaker, so the speaker icon shows only for steps that have
        // one.
        m_drawnSpeaker.gameObject.SetActive( tomeTipStep.HasSpeaker );

        if(tomeTipStep.HasFocalObject)
        {
            DrawnObject drawnFocalObject = DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(tomeTipStep.FocalObjectPrefab), m_drawnFocalObject, false, scaleBackPixels: true, renderQueueModifier: RenderQueueModifierID.FRONT );

            if(drawnFocalObject.IsABeing)
            {
                if(drawnFocalObject.transform.localScale.x > 0)
                {
                    // flip the character for proper framing in the UI
                    drawnFocalObject.transform.localScale = new Vector3(-1 * drawnFocalObject.transform.localScale.x, drawnFocalObject.transform.localScale.y, drawnFocalObject.transform.localScale.z);
                }
            }

            // The focus label shows the drawn object's definition name; below, the label is hidden
            // together with the icon when the step has no focal object.
            m_label_focusObject.text = drawnFocalObject.Definition.Name;
        }
        
        m_drawnFocalObject.gameObject.SetActive( tomeTipStep.HasFocalObject );
        m_label_focusObject.gameObject.SetActive( tomeTipStep.HasFocalObject );

        m_label_header.text = I2.Loc.ScriptLocalization.Get( tomeTip.m_locKey_header );

        if (tomeTip.HasMultiplePages)
        {
            // For example, page 2 of 5 shows "2/5".
            m_label_pageCount.text = "" + tomeTipStep.PageNumber + "/" + tomeTip.NumPages;
            m_obj_pageCount.SetActive(true);
        }
        else
        {
            m_obj_pageCount.SetActive(false);
        }

        // The back arrow appears only after page 1.
        m_obj_prevArrow.SetActive(tomeTipStep.PageNumber > 1);

        // Only one of the narrow and wide text blocks is active: the narrow one when there is a
        // focal object, the wide one otherwise.
        if ( tomeTipStep.HasFocalObject )
        {
            m_label_textNarrow.text = tomeTipStep.Text;
            m_obj_textNarrow.SetActive(true);
            m_obj_textWide.SetActive(false);
        }
        else
        {
            m_label_textWide.text = tomeTipStep.Text;
            m_obj_textNarrow.SetActive(false);
            m_obj_textWide.SetActive(true);
        }

        // On the last page the done checkmark replaces the next arrow.
        m_obj_nextArrow.SetActive(!tomeTip.OnLastPage);
        m_obj_doneCheckmark.SetActive(tomeTip.OnLastPage);

        // Each refresh runs a short punch-scale animation and enables the step's help arrow.
        Tween.PunchScale( gameObject, "Punch TomeTip", 1f, 0.025f );

        BouncingArrow.Enable(tomeTipStep.ArrowID);
    }

    /// <summary>
    /// Advance runs first, so DialogComplete reflects the move past the current page. When the
    /// dialog is complete it hides and reports that it finished; otherwise it redraws for the new
    /// step.
    /// </summary>
    public void Tapped()
    {
        m_currentTomeTip.Advance();
        if(m_currentTomeTip.DialogComplete)
        {
            m_transitioner.Hide();
            m_currentTomeTip.TomeTipFinishedShowing();
        }
        else
        {
            SetData(m_currentTomeTip);
        }
    }

    /// <summary>
    /// Steps back one page and redraws; the previous arrow is active only after page 1.
    /// </summary>
    public void PreviousTapped()
    {
        m_currentTomeTip.GoBackOnePage();
        SetData(m_currentTomeTip); 
    }

}// End of Class NGUI_TomeTipDialog
