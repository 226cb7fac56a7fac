/*
 * Shows a HUD button with the current level's reward count and, when pressed, a modal listing the
 * items waiting to be brought home. Awake stores the static Instance and OnDestroy clears it, so
 * the static ShowIfHidden can refresh the label, reveal the button and punch its scale from
 * elsewhere.
 */
using UnityEngine;

public class Component_NGUI_LevelLootWorldButton : MonoBehaviour
{
	public UILabel m_labelCount;
	public Component_NGUI_UITransition m_transitionerForModal;
	
	public static Component_NGUI_LevelLootWorldButton Instance;
	
	/// <summary>
	/// A value of -1 means no count and shows an empty label. Awake hides the button for any value
	/// below 1, so both -1 and 0 start hidden.
	/// </summary>
	public static int CurrentLevelRewardCount = -1;
	public static void ClearLevelLootCount()
	{
		CurrentLevelRewardCount = 0;
	}
	
    private void Awake()
	{				
		Instance = this;
		if (CurrentLevelRewardCount < 1) 
			this.gameObject.SetActive(false);
    }

	private void Start()
	{		
		m_labelCount.text = CurrentLevelRewardCount < 0 ? string.Empty : CurrentLevelRewardCount.ToString();
	}		
	
	public void Event_Pressed()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("HUD", "LootWorldButton");
		m_transitionerForModal.Show();
		GuiManager.AddToEscStack(m_transitionerForModal);

		// The modal lists the rewards waiting to go home, a row each.
		foreach (Transform row in m_transitionerForModal.transform)
			Destroy(row.gameObject);
		// Adds one row per bring-home prefab name, parented with its local transform kept.
		foreach (string prefabName in SaveLoad.GetBringHomeItems())
		{
			GameObject row = new GameObject("RewardScrollItem_" + prefabName);
			row.transform.SetParent(m_transitionerForModal.transform, false);
			row.AddComponent<Component_NGUI_RewardScrollItem>().SetInfo(MatchObjectDefinition.Definitions[prefabName], RewardTierID.Normal, true);
		}
	}

	private void OnDestroy()
	{
		Instance = null;
	}
	
    public static void ShowIfHidden()
	{
		// We might be in a scene where the object doesn't exist
        if (Instance == null || Instance.gameObject == null)
            return;
		
		if (CurrentLevelRewardCount < 0)
			Instance.m_labelCount.text = string.Empty;
		else
			Instance.m_labelCount.text = CurrentLevelRewardCount.ToString();
			
        Instance.gameObject.SetActive(true);

        Tween.PunchScale(Instance.gameObject, "PunchRewardChestIconCount");
    }
}
