/*
 * Displays a countdown supplied from outside. This code reads m_secondsLeft but never decrements
 * it. Each frame it shows the remaining time and fills the meter as m_secondsLeft / m_duration, so
 * 30 of 120 seconds gives 0.25. At zero or below it runs once: the meter empties, and then the
 * object is destroyed or the expired look is shown.
 */
using UnityEngine;
using I2.Loc;

public class ProgressMeter_TimeDown : MonoBehaviour {

	public GameObject m_sprite_clock;
	public GameObject m_sprite_skull;
	public UILabel m_label_header;
	public UILabel m_label_timer;
	public UISlider m_meter;
	private bool m_expired;

	public float m_duration;
	public float m_secondsLeft;

	private TimeDownEndStateID m_endState = TimeDownEndStateID.ShowExpired;
	
	void Update ()
	{
		if (m_expired == true) {
			return;
		}

		if (m_secondsLeft <= 0f)
		{
			m_expired = true;
			m_meter.value = 0f;
			if (m_endState == TimeDownEndStateID.DeleteMe) {
				Destroy (this.gameObject);
			} else {
				SetExpiredState ();
			}
		}
		else
		{
			m_label_timer.text = Timer.GetDisplayString(m_secondsLeft, false);
			m_meter.value = m_secondsLeft / m_duration;
		}
	}

	void SetExpiredState ()
	{
		m_label_header.text = ScriptLocalization.Script.Expired;
		m_label_timer.text = ScriptLocalization.Script.ContentsPerished;
		m_sprite_clock.SetActive (false);
		m_sprite_skull.SetActive (true);
	}
}
