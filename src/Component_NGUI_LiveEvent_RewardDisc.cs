/*
 * Represents one reward tier disc: it draws a reward prefab as its icon, toggles a completion tick
 * and a highlight, and forwards clicks by passing itself to clickCallback, which does nothing
 * while unset.
 */
using System;
using UnityEngine;

public class Component_NGUI_LiveEvent_RewardDisc : MonoBehaviour
{
	public int tier;

	public Component_NGUI_DrawnObjectIcon rewardIcon;
	public GameObject tickImage;
	public GameObject highlight;

	public Action<Component_NGUI_LiveEvent_RewardDisc> clickCallback;

	public void OnClick()
	{
		if (clickCallback != null)
			clickCallback(this);
	}

	public void SetRewardIcon(string rewardId)
	{
		DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(rewardId), rewardIcon, false, true, RenderQueueModifierID.BACK);
		rewardIcon.enabled = true;
	}

	public void ShowCompleted()
	{
		tickImage.gameObject.SetActive(true);

	}

	public void ShowUncompleted()
	{
		tickImage.gameObject.SetActive(false);
	}

	public void Highlight()
	{
		highlight.SetActive(true);
	}

	public void RemoveHighlight()
	{
		highlight.SetActive(false);
	}
}
