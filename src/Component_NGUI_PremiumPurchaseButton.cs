/*
 * Handles the premium currency button. A tap is logged to analytics, then either blocked with a
 * modal in child mode or opens the premium currency menu. The lock icon follows child mode each
 * time the object is enabled.
 */
using UnityEngine;

public class Component_NGUI_PremiumPurchaseButton : Singleton<Component_NGUI_PremiumPurchaseButton>
{
	public GameObject m_childLockIcon;
	public UIButton m_button;

	void OnEnable()
	{
		UpdateStatusForCurrentChildMode();
	}

	public void Event_Tapped()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("PremiumCurrencyMenu", "Purchase");
		// The store-open event passes no pack, because no item has been chosen yet.
		BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "storeOpen", null, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
		
		if (Game.ChildModeOn)
		{
			GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title, I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
			return;
		}

		Component_NGUI_PremiumCurrencyMenu.TriggerMenu();
	}

	public void Event_RefillEnergyTapped()
	{
		BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("PremiumCurrencyMenu", "RefillEnergy");
		Currencies.ShowRefillEnergyDialog();
	}

	/// <summary>
	/// Public so the icon can be refreshed while the object stays enabled; OnEnable covers only
	/// re-enabling.
	/// </summary>
	public void UpdateStatusForCurrentChildMode()
	{
		m_childLockIcon.SetActive(Game.ChildModeOn);
	}
}
