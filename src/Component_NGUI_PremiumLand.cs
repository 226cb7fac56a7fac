/*
 * Shows a purchase panel for one of two premium land ids, filling in the price, preview sprite and
 * a localized description, and buys the matching pack when its button is pressed.
 * ShowForPremiumLandId must run first, because it stores the id that Event_PurchaseButtonPressed
 * compares against. The purchase button is enabled only when the goal is complete.
 */
using System;
using UnityEngine;
using I2.Loc;

public class Component_NGUI_PremiumLand : MonoBehaviour 
{
	public UIButton PurchaseButton; // Set in Inspector
	public UILabel PriceText; // Set in Inspector
	public Component_NGUI_DrawnObjectIcon premiumLandIcon; // Set in Inspector
	public UISprite LandPreview; // Set in Inspector
	public UILabel PremiumLandDescription; // Set in Inspector

	/// <summary>
	/// Set by ShowForPremiumLandId and read by Event_PurchaseButtonPressed to pick which pack
	/// definition to buy.
	/// </summary>
	private string premiumLandId;

	// ---------------------------------------------------------------
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void ShowForPremiumLandId(string premiumLandId, bool isGoalComplete)
	{
		this.premiumLandId = premiumLandId;

		// Passed as the format argument to whichever description string is chosen below.
		int pickCount = 0;
		if (premiumLandId == "premium_land")
		{
			PriceText.text = PremiumCurrencyPackDefinition.GetPremiumLandDefinition().LocalizedCost;
			LandPreview.spriteName = "Premium Land 1";
			pickCount = 33;
		}
		else if (premiumLandId == "premium_land_2")
		{
			PriceText.text = PremiumCurrencyPackDefinition.GetPremiumLand2Definition().LocalizedCost;
			LandPreview.spriteName = "Premium Land 2";
			pickCount = 17;
		}
		else
		{
			Debug.LogError("Premium land Id unknown: " + premiumLandId);
			// Returning before SetActive(true) means an unknown id never turns the panel on.
			return;
		}

		this.gameObject.SetActive(true);

		PurchaseButton.isEnabled = isGoalComplete;

		// The description switches to its locked text when the goal is incomplete, using the same
		// count in both cases.
		PremiumLandDescription.text = isGoalComplete ? String.Format(ScriptLocalization.Script.PremiumLand_Description, pickCount) :
			String.Format(ScriptLocalization.Script.PremiumLand_Description_Locked, pickCount);
	}

	public void Event_HidePressed() //UI Button assigned in Inspector
	{
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound[2], 1.0f);
		Hide();
	}

	public void Event_PurchaseButtonPressed() //UI Button assigned in Inspector
	{
		if (premiumLandId == "premium_land")
		{
			Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.GetPremiumLandDefinition());
		}
		else if (premiumLandId == "premium_land_2")
		{
			Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.GetPremiumLand2Definition());
		}

		// Hides the panel whether or not the stored id matched a pack.
		Hide();
	}
}
