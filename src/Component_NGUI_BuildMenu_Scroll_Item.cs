/*
 * One entry in the build menu's shop list. SetInfo stores an item definition, fills the labels and
 * icons, and ends in UpdateInfo, which refreshes the lock visuals, the cost and whether the button
 * is enabled. Event_Pressed handles a tap. A locked item ignores it, and a ready-to-unlock item
 * unlocks. Any other item goes to a purchase, where premium items first pass a confirmation modal
 * whose callback is CompletePurchase. CompletePurchase places a build site near the screen centre,
 * sets it up, moves the camera there, charges the currency and closes the menu. SetInfo must run
 * before any other call, because every path reads m_itemDefinition.
 */
using UnityEngine;

public class Component_NGUI_BuildMenu_Scroll_Item : MonoBehaviour {
    public UIButton m_button;
    public Component_NGUI_DrawnObjectIcon m_drawnBuildingIcon;
    public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
    public UIButtonScale m_buttonScaler;
    public UIButtonScale m_lockScaler;
    public UILabel m_buildingName;
    public UILabel m_buildingLevel;
    public UILabel m_buildingDesc;
    public UILabel m_cost;
    public GameObject m_rays;
    public GameObject obj_tapToUnlock;
    public GameObject m_container_unlockedItems;
    public GameObject m_container_lockedItems;
    public UILabel m_unlockStarCount;
    public UILabel m_unlockText;

    /// <summary>
    /// Set by UpdateCost from the definition on each UpdateInfo, and read by the affordability
    /// checks, the cost label, the modal and the charge.
    /// </summary>
    public int CurrentCost;

    BuildMenu_ItemDefinition m_itemDefinition;
    Material m_originalMaterial;
    DrawnObject m_itemDrawnObject;

    // The star count sits in the locked items and the unlock text in the tap-to-unlock mark, so
    // they hide with them.
    void Awake() {
        m_unlockStarCount.transform.SetParent(m_container_lockedItems.transform, false);
        m_unlockText.transform.SetParent(obj_tapToUnlock.transform, false);
    }

    public void Event_Pressed() {
        // Locked items do nothing on tap. An item that is ready to unlock spends its tap on
        // unlocking rather than on buying.
        if (m_itemDefinition.Locked) {
            return;
        }

        if (m_itemDefinition.ReadyToUnlock) {
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Unlock);
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_LevelComplete_2);
            ShopSaveManager.NewUnlockActivated(m_itemDefinition.SaveID);
            // Re-reads the definition's lock flags after the unlock is saved, so the containers,
            // button and tap-to-unlock mark follow its new state.
            UpdateInfo();

            Globals.CreateParticlesOverUI("ParticleRoot_ChestUnlock", m_buildingName, m_button.gameObject);
            return;
        }

        BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "itemClicked", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

        // Check for premium currency, boot to shop if premium isnt available.
        if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium) {
            Component_NGUI_BuildMenu.HideBuildMenu();

            Currencies.ShowNotEnoughPremiumCurrency();
            BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "fail", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
            return;
        }

        // Purchase!
        if (m_itemDefinition.CurrencyType != CurrencyID.Premium) {
            CompletePurchase();
        } else {
            TryConfirmPurchase();
        }
    }

    /// <summary>
    /// Only premium purchases come here. The confirmation modal calls CompletePurchase as its
    /// callback, so nothing is charged unless the player confirms.
    /// </summary>
    void TryConfirmPurchase() {
        string title = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
        string body = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;
        body = body.Replace("{NAME}", m_itemDefinition.ObjectDef.Name);

        GuiManager.ShowModal_PurchaseConfirmation(
            title, body, m_itemDefinition.CurrencyType, CurrentCost, true, CompletePurchase, m_itemDefinition.ObjectDef.PrefabName);
    }

    /// <summary>
    /// Reached directly for non-premium items or from the confirmation modal. The premium check
    /// therefore runs again at the moment of purchase.
    /// </summary>
    void CompletePurchase() {
        // Check for premium currency, boot to shop if premium isnt available.
        if (!Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) && m_itemDefinition.CurrencyType == CurrencyID.Premium) {
            Component_NGUI_BuildMenu.HideBuildMenu();

            Currencies.ShowNotEnoughPremiumCurrency();
            BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "fail", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
            return;
        }

        // Figure out a location to position the purchase.
        int yOffset_InGui_1 = Singleton<InLevel_UIEventHandler>.Instance.BuildMenu_BG.height;
        int yOffset_InScreenPixels_1 = (int)GuiManager.GuiPixelsToScreenPixels(yOffset_InGui_1);

        // The site spawns half the menu background's height above the screen centre. For example,
        // if the background converts to 600 screen pixels, the site starts 300 pixels above
        // centre. The full 600 is later used as the camera's centre offset.
        int yOffset_InScreenPixels_2 = yOffset_InScreenPixels_1 / 2;
        Vector3 posInScreenSpace_1 = GuiManager.GetScreenCenterInScreenSpace();
        posInScreenSpace_1 = new Vector3(posInScreenSpace_1.x, posInScreenSpace_1.y + yOffset_InScreenPixels_2, posInScreenSpace_1.z);
        Vector3 posInWorldSpace = CameraManager.Camera.ScreenToWorldPoint(posInScreenSpace_1);

        // Create the obj
        DrawnObject buildSiteDrawnObject = DrawnObject.CreateInFreeCell(
            m_itemDefinition.BuildSitePrefab, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), playSfx: true, alignToTerrain: false, ignoreMapBounds: true,
            startingPos: posInWorldSpace, itemScale: 1f / 2f);

        // CreateInFreeCell returns null when no cell can take the site. The menu closes with a
        // not-enough-space dialog, and nothing is charged because charging comes later.
        if (buildSiteDrawnObject == null) {
            Component_NGUI_BuildMenu.HideBuildMenu();
            GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_NotEnoughSpace_Title, I2.Loc.ScriptLocalization.Script.Dialog_NotEnoughSpace_Body);
            return;
        }

        // Set the constructable data.
        Component_Constructible constructible = buildSiteDrawnObject.GetComponent<Component_Constructible>();
        // Returns after logging, before the currency is charged or the menu is triggered.
        if (constructible == null) {
            GuiManager.ErrorMessage("Constructible component was NULL on purchased object: " + buildSiteDrawnObject);
            return;
        }

        constructible.Init(m_itemDefinition);

        // Show text
        string infoStr = "+ " + I2.Loc.ScriptLocalization.Script.FloatingText_BuildSite + " " + m_itemDefinition.ObjectDef.Name;
        FloatingText.CreateInfoText(infoStr, InfoTextColorID.Green, buildSiteDrawnObject, TextAppearLocationID.OverlapObject);

        // Set the camera to move to the item
        CameraManager.Instance.SetFollowTarget(buildSiteDrawnObject, true);
        CameraManager.Instance.SetCameraCenterOffset(0, 0, yOffset_InScreenPixels_1);

        // Subtract the currency.
        Currencies.Charge(m_itemDefinition.CurrencyType, CurrentCost, BrataRen.MergeDragons.EnumEconSpendType.BUY_ITEM, m_itemDefinition.ObjectDef);

        // Track!
        Track.PurchasedStoreOrBuildItem(m_itemDefinition.Prefab.name, CurrentCost, m_itemDefinition.CurrencyType);
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop);

        // Close.
        Component_NGUI_BuildMenu.TriggerBuildMenu();
        BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelEvent("build_shop", "success", m_itemDefinition.ObjectDef, -1, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");
    }

    /// <summary>
    /// Must be the first call on this item, since every other method reads m_itemDefinition.
    /// </summary>
    public void SetInfo(BuildMenu_ItemDefinition def) {
        m_itemDefinition = def;
        // Set all the labels...
        m_buildingName.text = m_itemDefinition.ObjectDef.Name;
        m_buildingName.color = m_itemDefinition.ObjectDef.Rarity.TextColor;
        m_buildingName.effectColor = m_itemDefinition.ObjectDef.Rarity.TextShadowColor;
        m_buildingLevel.text = m_itemDefinition.ObjectDef.HasVisibleLevel ? I2.Loc.ScriptLocalization.Script.ObjectLevelLabel + " " + m_itemDefinition.ObjectDef.VisibleLevel : string.Empty;
        m_buildingDesc.text = m_itemDefinition.ObjectDef.DescriptionShort_Base;

        // Draw the unlocked objects.
        m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnBuildingIcon, true);
        DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[m_itemDefinition.CurrencyType], m_drawnCurrencyIcon, false);
        // Shows progress as earned/required. For example, 12 stars earned against 20 needed reads
        // "12/20".
        m_unlockStarCount.text = LevelDataManager.TotalStarsEarned + "/" + def.StarsToUnlock;

        if (m_itemDefinition.ReadyToUnlock) {
            m_unlockText.text = I2.Loc.ScriptLocalization.Script.TapToUnlock;
        }

        // Show the rays based off the item's rarity.
        m_rays.SetActive(m_itemDefinition.Unlocked && m_itemDefinition.ObjectDef.Rarity.Rareness >= MatchObjectRarity.Epic);

        UpdateInfo();
    }

    public void UpdateInfo() {
        // Update the locked state.
        UpdateLockedState();

        // Update cost.
        UpdateCost();
        // The n0 format adds group separators and no decimals, so a cost of 12500 shows as
        // "12,500" in an English culture.
        m_cost.text = string.Format("{0:n0}", CurrentCost);

        // Sets the component active depending on if the item is affordable & unlocked.
        if ((Currencies.CanAfford(m_itemDefinition.CurrencyType, CurrentCost) || m_itemDefinition.CurrencyType == CurrencyID.Premium)
            && m_itemDefinition.Unlocked || m_itemDefinition.ReadyToUnlock) {
            // In child mode, premium items are always disabled even when they pass the check
            // above.
            if (!(m_itemDefinition.CurrencyType == CurrencyID.Premium && Game.ChildModeOn)) {
                // The button and cost colour are written only when the enabled state flips, so the
                // colour changes just on transitions.
                if (!m_button.isEnabled) {
                    m_button.isEnabled = true;
                    m_cost.color = Currencies.Color_CurrencyText;
                }
            } else {
                if (m_button.isEnabled) {
                    m_button.isEnabled = false;
                    m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
                }
            }
        } else {
            if (m_button.isEnabled) {
                m_button.isEnabled = false;
                m_cost.color = Currencies.Color_CurrencyTextUnaffordable;
            }
        }

        m_lockScaler.enabled = (m_itemDefinition.ReadyToUnlock);
        obj_tapToUnlock.SetActive(m_itemDefinition.ReadyToUnlock);
    }

    /// <summary>
    /// Shows the locked or unlocked container to match Unlocked. The icon is changed only when the
    /// locked container's active state actually flips.
    /// </summary>
    void UpdateLockedState() {
        bool oldState = m_container_lockedItems.activeSelf;
        m_container_lockedItems.SetActive(!m_itemDefinition.Unlocked);
        m_container_unlockedItems.SetActive(m_itemDefinition.Unlocked);

        if (oldState != m_container_lockedItems.activeSelf) { // State changed.
            if (m_container_lockedItems.activeSelf) {
                // Apply the material.
                m_originalMaterial = Globals.SetMaterialOnAll(m_itemDrawnObject.Root, Globals.HSV_BLACK_Material);

                // Disable buttons.
                m_buttonScaler.enabled = false;
            } else {
                // Recreate the icon.
                m_itemDrawnObject.DestroyDrawnObject_UI_Icon();
                m_itemDrawnObject = DrawnObject.CreateIcon_ForNGUI(m_itemDefinition.ObjectDef.Prefab, m_drawnBuildingIcon, true);

                // Enable buttons.
                m_buttonScaler.enabled = true;
            }
        }

        // Update lockscaler state.
        m_lockScaler.enabled = (m_itemDefinition.ReadyToUnlock);
    }

    void UpdateCost() {
        CurrentCost = m_itemDefinition.GetCurrentCost();
    }
}
