/*
 * Fills the buy-time modal. A gem cost of zero shows the free badge and a struck-through 50 using
 * NGUI's [s] tag. The number of added seconds picks one of four localized texts.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ModalBuyTime : Component_NGUI_GenericPopup 
{
	public UILabel TimeAddedLabel;
	public UILabel GemCostLabel;

	public GameObject SpecialFreeBadge;

	public void SetBuyTimeData(int gemCost, int timeAdded)
	{
		SpecialFreeBadge.SetActive(gemCost == 0);
		if (gemCost == 0)
		{
			GemCostLabel.text = string.Format("[s] {0} [/s]", 50);
		}
		else
		{
			GemCostLabel.text = gemCost.ToString();
		}

		var timeSpan = System.TimeSpan.FromSeconds(timeAdded);
		// Under 60 s uses the seconds text, and exactly 60 uses the single-minute text. Other
		// whole minutes use the plural text, and anything else shows both minutes and seconds: 90
		// gives 1 and 30.
		if (timeAdded < 60)
		{
			TimeAddedLabel.text = string.Format (ScriptLocalization.Script.GetTime_HowMuch, timeAdded);
		}
		else
		{
			if (timeSpan.Seconds == 0)
			{
				if (timeAdded == 60)
				{
					TimeAddedLabel.text = string.Format (ScriptLocalization.Script.GetTime_HowMuch_JustMinute, timeSpan.Minutes);
				}
				else
				{
					TimeAddedLabel.text = string.Format (ScriptLocalization.Script.GetTime_HowMuch_JustMinutes, timeSpan.Minutes);
				}
			}
			else
			{
				TimeAddedLabel.text = string.Format (ScriptLocalization.Script.GetTime_HowMuch_MinutesSeconds, timeSpan.Minutes, timeSpan.Seconds);
			}
		}
	}
}
