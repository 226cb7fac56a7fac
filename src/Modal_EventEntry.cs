/*
 * Shows an event entry modal in one of two modes: a teaser with the time remaining and an Okay
 * button, or a live event with a Play button. Title and description come from fixed localized
 * event terms. Show stores the mode and both callbacks, which the two button handlers use later.
 */
using System;
using UnityEngine;

public class Modal_EventEntry : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel buttonLabel;
    public UILabel timeLabel;
    public GameObject timeContainer;
    public UILabel EventDescription;

	public Component_NGUI_UITransition m_transitioner;

	private System.Action cancelCallback;
	private System.Action enterLevelCallback;

	private bool isTeaser;

	public void Show(string eventName, bool isTeaser, string timeRemaining, System.Action enterLevelCallback, System.Action cancelCallback)
	{
		this.isTeaser = isTeaser;
		this.cancelCallback = cancelCallback;
		this.enterLevelCallback = enterLevelCallback;

		m_transitioner.Show();
		titleLabel.text = I2.Loc.ScriptLocalization.Script.Thanksgiving_Event_Name;

		EventDescription.text = string.Format(I2.Loc.ScriptLocalization.Script.Thanksgiving_Event_Pre_Event_Popup_Desc,I2.Loc.ScriptLocalization.Script.Thanksgiving_Event_Name);

		if (isTeaser)
		{
            timeContainer.SetActive(true);
			timeLabel.text = timeRemaining;
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Button_Okay;
		}
		else
		{
            timeContainer.SetActive(false);
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Play;
		}
	}

	public void Hide()
	{
		m_transitioner.Hide();
	}

	/// <summary>
	/// In teaser mode this only hides; otherwise it calls the enter-level callback, if any, without
	/// hiding the modal.
	/// </summary>
	public void OnAffirmativeButtonClick()
	{
		if (isTeaser)
		{
			Hide();
		}
		else
		{
			if (enterLevelCallback != null)
			{
				enterLevelCallback();
			}
		}
	}

	/// <summary>
	/// Hides in both modes; the cancel callback runs only in live mode.
	/// </summary>
	public void OnCancelClick()
	{
		if (isTeaser)
		{
			Hide();
		}
		else
		{
			Hide();
			if (cancelCallback != null)
			{
				cancelCallback();
			}
		}
	}
}
