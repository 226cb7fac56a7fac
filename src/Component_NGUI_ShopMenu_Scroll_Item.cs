using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_ShopMenu_Scroll_Item : MonoBehaviour {

	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_drawnShopItemIcon;
	public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UIButtonScale m_buttonScaler;
	public UIButtonScale m_lockScaler;
	public UILabel m_itemName;
    public UILabel m_itemLevel;
	public UILabel m_itemDesc;
	public UILabel m_cost;
	public GameObject m_rays;

	public GameObject obj_tapToUnlock;
	public GameObject m_container_unlockedItems;
	public GameObject m_container_lockedItems;
	public UILabel m_unlockStarCount;
	public UILabel m_unlockText;

	public ShopButtonID m_currentShopFilter;

	public int CurrentCost;

	private ShopMenu_ItemDefinition m_itemDefinition;
	private Material m_originalMaterial;
	private DrawnObject m_itemDrawnObject;

	// The star count sits in the locked items and the unlock text in the tap-to-unlock mark, so
	// they hide with them.
	void Awake() {
		m_unlockStarCount.transform.SetParent(m_container_lockedItems.transform, false);
		m_unlockText.transform.SetParent(obj_tapToUnlock.transform, false);
	}

    //
    // ========================================================
    // Event Responders
    public void Event_Pressed() {
        // The three branches are exclusive: too few stars does nothing, an unlock tap spends no
        // currency, and only unlocked items reach purchase.
        if (m_itemDefinition.Locked) {
            return;
        }
        else if (m_itemDefinition.ReadyToUnlock) {
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Unlock, 1f );
      		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_LevelComplete_1, 1f );
			ShopSaveManager.NewUnlockActivated(m_itemDefinition.SaveID);
			UpdateInfo();
            Globals.CreateParticlesOverUI( "ParticleRoot_ChestUnlock", m_itemName, m_button.gameObject );
        }
        else {
			// Send funnel event for clicking the item
			GGAnalyticsHelper.SendStoreFunnelEvent(
							m_currentShopFilter == ShopButtonID.EggShop  ?  "egg_shop"  : "shop",
							"itemClicked", 
							m_itemDefinition.ObjectDef,
							-1,
							(Game.GameState == GameStateID.WorldMap ? "map" : "in_game"));

			// Only premium shortfalls open the currency store; other currencies cannot get here
			// unaffordable, because UpdateInfo disables the button for them.
			if (! Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium) {
				Component_NGUI_ShopMenu.Hide();
				Currencies.ShowNotEnoughPremiumCurrency();

				// Send funnel event for insufficient funds, OPEN STORE
				GGAnalyticsHelper.SendStoreFunnelEvent(
					m_currentShopFilter == ShopButtonID.EggShop  ?  "egg_shop"  : "shop",
					"fail", 
					m_itemDefinition.ObjectDef,
					-1,
					(Game.GameState == GameStateID.WorldMap ? "map" : "in_game"));

				return;
			}

			// If it's a non-premium item/egg, just buy it
			if (m_itemDefinition.CurrencyType != CurrencyID.Premium) {
				CompletePurchase();
			}
			// It's premium, so try to confirm the purchase
			else {
				TryConfirmPurchase();
			}
        }
    }
    //
    // END Event Responders
    // ========================================================

	private void TryConfirmPurchase() {
		string titleText = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
		string bodyText = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
		bodyText = bodyText.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);
		GuiManager.ShowModal_PurchaseConfirmation(titleText, bodyText, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, m_itemDefinition.ObjectDef.PrefabName, true);
	}

	/// <summary>
	/// Runs directly for non-premium items and as the confirm-dialog callback for premium ones, so
	/// funds may have changed since the press.
	/// </summary>
	private void CompletePurchase() {

		// Re-check in the occasional case when the player does not have sufficient funds to buy it
		if (! Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium) {
			Component_NGUI_ShopMenu.Hide();
			Currencies.ShowNotEnoughPremiumCurrency();

			// Send funnel event for insufficient funds, OPEN STORE
			GGAnalyticsHelper.SendStoreFunnelEvent(
				m_currentShopFilter == ShopButtonID.EggShop  ?  "egg_shop"  : "shop",
				"fail", 
				m_itemDefinition.ObjectDef,
				-1,
				(Game.GameState == GameStateID.WorldMap ? "map" : "in_game"));

			return; 
		}

		int overUIScreenHeight = (Component_NGUI_ShopMenu.s_mostRecentShopButton == ShopButtonID.EggShop) ? Singleton<InLevel_UIEventHandler>.Instance.EggMenu_BG.height : Singleton<InLevel_UIEventHandler>.Instance.ShopMenu_BG.height;
		int cameraOffset = (int)GuiManager.GuiPixelsToScreenPixels(overUIScreenHeight);
		// Example: a 600px menu background moves the spawn point 300px up on screen, about halfway
		// over the UI.
		int halfOverUIScreenHeight = cameraOffset / 2; // half because we only want to offset the location where the item will spawn about halfway over the UI
		
		Vector3 screenCenter = GuiManager.GetScreenCenterInScreenSpace();
		// There is an issue where editor/pc/windows will suggest a different height for overUIScreenHeight than Android/iPhone does below.
		// This is sufficient to get the game working, because the egg shop
		// will split the screen in Android/iPhone.
		screenCenter = new Vector3(screenCenter.x, screenCenter.y + halfOverUIScreenHeight, screenCenter.z);
		Vector3 boxCenterWorld = CameraManager.Camera.ScreenToWorldPoint( screenCenter );
		DrawnObject flyingItemDrawn = DrawnObject.CreateInFreeCell(m_itemDefinition.Prefab, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true, boxCenterWorld, 0.5f);
		FloatingText.CreateInfoText( "+" + flyingItemDrawn.Definition.Name + "!", InfoTextColorID.Green, flyingItemDrawn, TextAppearLocationID.Right );

		Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_BuyFromShop, 1f );

		CameraManager.Instance.SetFollowTarget( flyingItemDrawn, true );
		// The full menu height, not half, offsets the camera so the followed item stays clear of
		// the menu.
		CameraManager.Instance.SetCameraCenterOffset(0, 0, cameraOffset, 0);

		// Charged after the item is spawned; the same CurrentCost is used for the check, the
		// charge and the tracking.
		Currencies.Charge( 
			m_itemDefinition.CurrencyType, 
			CurrentCost, 
			EnumEconSpendType.BUY_ITEM,
			m_itemDefinition.ObjectDef,
			-1
		);
        Track.PurchasedStoreOrBuildItem( m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType );

		// Update item costs so it shows up in the shop if it has increasing cost modifiers
		if (m_itemDefinition.HasPermaCostIncrement) {
			// The perma increment is raised after the charge so this purchase pays the old price
			// and the next one sees the raise.
			PermaCostIncManager.ItemPurchasedWithIncrementTag(m_itemDefinition.PermaIncrementTag, m_itemDefinition.PermaCostIncrement);
		}
		// Refreshing recomputes costs, since the new drawn object also raises category increments.
		Component_NGUI_ShopMenu.RefreshCurrentlyShowingMenuItems();

		// Send funnel event for purchase success
		GGAnalyticsHelper.SendStoreFunnelEvent(
			m_currentShopFilter == ShopButtonID.EggShop  ?  "egg_shop"  : "shop",
			"success", 
			m_itemDefinition.ObjectDef,
			-1,
			(Game.GameState == GameStateID.WorldMap ? "map" : "in_game"));

	}

	public void SetInfo( ShopMenu_ItemDefinition def, ShopButtonID shopFilter ) {

		m_itemDefinition = def;
		m_itemName.text = m_itemDefinition.ObjectDef.Name;
        m_itemName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
        m_itemName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;

        m_itemLevel.text = ( m_itemDefinition.ObjectDef.HasVisibleLevel )
            ? I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel
            : string.Empty;

		m_itemDesc.text = ( m_itemDefinition.ObjectDef.DescriptionShort_Base );

		// Do our icons
		m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI( m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true );
		DrawnObject.CreateIcon_ForNGUI(
			Currencies.CurrencyIconPrefabs[ m_itemDefinition.CurrencyType ],
			m_drawnCurrencyIcon,
			false
		);

		// The "stars/required" text is set once here; UpdateInfo does not refresh it.
		m_unlockStarCount.text = "" + LevelDataManager.TotalStarsEarned + "/" + def.StarsToUnlock;
		if (m_itemDefinition.ReadyToUnlock) {
			m_unlockText.text = I2.Loc.ScriptLocalization.Script.TapToUnlock;
		}

		m_rays.SetActive(m_itemDefinition.Unlocked  &&  (int)m_itemDefinition.ObjectDef.Rarity.Rareness >= (int)ItemRarenessID.UltraRare);

		m_currentShopFilter = shopFilter;
		UpdateInfo();
	}

	/// <summary>
	/// Costs must be recalculated before the affordability check that uses CurrentCost.
	/// </summary>
	public void UpdateInfo() {
		UpdateLockedState();
		UpdateCost();
		
		m_cost.text = string.Format("{0:n0}", CurrentCost);
		// Premium items always count as affordable so the press can open the store or the confirm
		// dialog.
		bool canAfford = Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || m_itemDefinition.CurrencyType == CurrencyID.Premium;
		bool premiumChildBlock = m_itemDefinition.CurrencyType == CurrencyID.Premium  &&  Game.ChildModeOn;
		if ( (canAfford && m_itemDefinition.Unlocked)  || m_itemDefinition.ReadyToUnlock) {
			if (!premiumChildBlock) {
				// Colour changes only on a state transition, so repeated calls leave the label
				// alone.
				if (! m_button.isEnabled) {
					m_button.isEnabled = true;
					m_cost.color = Currencies.Color_CurrencyText;
				}
			}
			else {
				if (m_button.isEnabled) {
					m_button.isEnabled = false;
					m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
				}
			}
		}
		else  {
			if (m_button.isEnabled) {
				m_button.isEnabled = false;
				m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
			}
		}
		m_lockScaler.enabled = m_itemDefinition.ReadyToUnlock;
		obj_tapToUnlock.SetActive(m_itemDefinition.ReadyToUnlock);
	}

	private void UpdateLockedState() {
		bool wasLocked = m_container_lockedItems.activeSelf;
		m_container_lockedItems.SetActive(! m_itemDefinition.Unlocked);
		m_container_unlockedItems.SetActive(m_itemDefinition.Unlocked);
		// This is a weird, convenient way to get material activation and disabling, but it's not perfect. Make sure to keep the materials robust
		// in case dragonized states for example cause improper execution of some mergeable (but don't mess with the shaders)
		if (wasLocked != m_container_lockedItems.activeSelf) {
			if (m_container_lockedItems.activeSelf) {
				// Make it black
				m_originalMaterial = Globals.SetMaterialOnAll(m_itemDrawnObject.Root, Globals.HSV_BLACK_Material, MaterialTypeID.SharedMaterial, MaterialTypeID.SharedMaterial);
				// Disable the item scale button
				m_buttonScaler.enabled = false;
			}
			else {
				// Destroy and re-create drawn object
				m_itemDrawnObject.DestroyDrawnObject_UI_Icon();
				m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI( m_itemDefinition.ObjectDef.Prefab, m_drawnShopItemIcon, true );

				// Enable the item scale button
				m_buttonScaler.enabled = true;
			}
		}
	}

	private void UpdateCost() {
		CurrentCost = m_itemDefinition.GetCurrentCost();
	}
}
