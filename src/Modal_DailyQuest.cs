/*
 * Fills the daily quest modal from the game's DailyQuestManager: the requested item with count and
 * progress, the reward item, bonus chance, help count and time left, or a collect button once the
 * quest can be completed. Show must be called again to update the labels; the two button handlers
 * only forward to the manager.
 */
using BrataRen.MergeDragons;
using UnityEngine;

public class Modal_DailyQuest : MonoBehaviour
{
	// Quest Goal
	public UILabel questTextLabel;

	public UILabel requestedItemNameLabel;
	public UILabel requestedItemLevelLabel;
	public Component_NGUI_DrawnObjectIcon requestedItemIcon;
	public UILabel requestedItemCountLabel;
	public UILabel requestedItemProgressLabel;
	public UISprite requestedItemProgressBarImage;
	public UIButton giveNowButton;

	// Quest Reward
	public UILabel rewardItemNameLabel;
	public UILabel rewardItemLevelLabel;
	public Component_NGUI_DrawnObjectIcon rewardItemIcon;
	public UILabel rewardItemCountLabel;
	public UILabel bonusChanceLabel;

	// Helper amount
	public UILabel kalaHelpCountLabel;

	// # Other
	public GameObject timeRemainingContainer;
	public UILabel timeRemainingLabel;
	public UIButton collectRewardButton;

	/// <summary>
	/// Progress bar width in pixels when the quest is fully collected; Show scales it by the
	/// collected fraction.
	/// </summary>
	public int initialProgressBarSize;
	public Component_NGUI_UITransition transition;

	private DailyQuestManager questManager
	{
		get
		{
			return Game.Instance.DailyQuestManager;
		}
	}

	public void Show()
	{
		questTextLabel.text = I2.Loc.ScriptLocalization.Get(questManager.GetQuestText());
		
		// Goal
		requestedItemNameLabel.text = questManager.GetRequestedItemName();
		requestedItemLevelLabel.text = "(" + string.Format(I2.Loc.ScriptLocalization.Script.ObjectLevelLabel_WithNumber, questManager.GetRequestedItemLevel()) + ")";
		requestedItemCountLabel.text = "x" + questManager.GetRequestItemCount();

		SetProgressLabel();
		// Width is the full size times collected over requested, floored: with 300 full width and
		// 2 of 5 collected it is 120.
		requestedItemProgressBarImage.width = Mathf.FloorToInt(initialProgressBarSize * (questManager.GetCollectedItemCount() / (float)questManager.GetRequestItemCount()));
		// The give-now button appears only when the camp holds at least one of the requested item.
		giveNowButton.gameObject.SetActive(questManager.GetCountOfRequestedItemAvailableInCamp() > 0);

		// Reward
		rewardItemNameLabel.text = questManager.GetRewardItemName();
		rewardItemLevelLabel.text = "(" + string.Format(I2.Loc.ScriptLocalization.Script.ObjectLevelLabel_WithNumber, questManager.GetRewardItemLevel()) +")";
		rewardItemCountLabel.text = "x" + questManager.GetRewardItemCount();
		bonusChanceLabel.text = questManager.GetBonusChance() + "%";

		// Helpers
		kalaHelpCountLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_YourHelp, questManager.GetNumOfHelp()); 

		// Misc
		timeRemainingContainer.SetActive(!questManager.ShouldShowCompleteQuestButton());
		// Uses the same check as the line above, so exactly one of the time-left container and
		// collect button is shown.
		collectRewardButton.gameObject.SetActive(questManager.ShouldShowCompleteQuestButton());
		timeRemainingLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_TimeLeft, questManager.GetTimeRemainingFormatted());

		// Icons
		DrawnObject.CreateIcon_ForNGUI(questManager.GetRequestItemPrefab(), requestedItemIcon, false);
		DrawnObject.CreateIcon_ForNGUI(questManager.GetRewardItemPrefab(), rewardItemIcon, false);

		transition.Show();
		// The manager is told the popup opened after all fields are filled and the transition has
		// started.
		questManager.OnQuestPopupOpen();
	}

	private void SetProgressLabel()
	{
		// A completed quest shows the completion text in place of a count such as "2/5".
		if (questManager.IsCompleted())
		{
			requestedItemProgressLabel.text = I2.Loc.ScriptLocalization.Script.Daily_Quest_Complete;
			return;
		}

		requestedItemProgressLabel.text = questManager.GetCollectedItemCount() + "/" + questManager.GetRequestItemCount();
	}

	public void Hide()
	{
		transition.Hide();
	}

	#region Event Handlers

	public void OnGiveNow()
	{
		Game.Instance.DailyQuestManager.CollectAvailableItemsFromCamp();
	}

	public void OnCollectReward()
	{
		Game.Instance.DailyQuestManager.CompleteQuest();
	}

	#endregion
}
