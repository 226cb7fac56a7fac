/*
 * Fills a panel that describes one world-map entry, either a playable level or a home area, and
 * handles that panel's buttons. ShowForLevel caches the level ID, the map location and the
 * LevelData, then UpdateLevelInfo runs the Set* helpers. Those fill the name, the reward or
 * best-dragon icons, the time or dragon power, the slot-3 progress, the score, the victory chest
 * and the play-button cost. SetUpForChallengeLevel has to run after that, because UpdateLevelInfo
 * re-enables StandardUI and writes the play-button text, and the challenge setup hides those parts
 * and overwrites that text. The click handlers build their one-button modals from the same three
 * cached fields, so they depend on ShowForLevel having run first.
 */
using UnityEngine;
using System;

public class Component_NGUI_LevelInfoPanel : MonoBehaviour
{			   
	/// <summary>
	/// Tints for the slot-3 progress slider: this one is for win-progress rewards on levels and the
	/// next is for healed land in home areas. Each channel is written as a 0–255 value divided by
	/// 255 to fit Unity's 0–1 Color range.
	/// </summary>
	public static Color Color_ProgressBarLightBlue		= new Color(182f/255f, 156f/255f, 255f/255f, 255f/255f);
	public static Color Color_ProgressBarDuskBlue		= new Color(241f/255f, 156f/255f, 255f/255f, 255f/255f);
	
	public UILabel Label_LevelName;
	public UILabel Label_CampName;
	public UILabel Label_LevelLength;
	/// <summary>
	/// EggIconObjects, EggDrawnObjectIcons and EggRarityLabels are parallel arrays, indexed 0 left,
	/// 1 center, 2 right. The code indexes each of them up to 2, so each needs at least three
	/// entries.
	/// </summary>
	public GameObject[] EggIconObjects;
	public Component_NGUI_DrawnObjectIcon[] EggDrawnObjectIcons;
	public UILabel[] EggRarityLabels;
	public UILabel Label_NoIndigenousEggs;
	public UILabel Label_BestTime;
	public UILabel Label_HighScore;
	
	public UILabel Label_ItemsCollected;
	public UILabel Label_PlayButtonText;
	public UILabel Label_PlayButtonText_NoEnergyRing;
	public UILabel Label_Guaranteed;
	public GameObject Obj_LabelRewards;
	public GameObject Obj_LabelBestDragons;
	public GameObject DragonPowerIconObj;
	public GameObject ClockIconObj;
	public GameObject Slot3Container;
	public Component_NGUI_DrawnObjectIcon DrawnIcon3;
	public UISlider Slot3ProgressSlider;
	public UIWidget Slot3ProgressSliderWidget;
	public GameObject EnergySpriteObj;
	public UILabel Label_EnergyCost;	
	
	public Component_NGUI_UITransition Transitioner;
	public UIWidget CameraScreenOffsetWidthMarker;
	public GameObject RewardsLockIconObj;
	
	public Component_NGUI_DrawnObjectIcon VictoryChestIcon;
	public UILabel VictoryChestDescription;

	/// <summary>
	/// Objects shown for ordinary levels and home areas. UpdateLevelInfo switches all of them on,
	/// and SetUpForChallengeLevel switches all of them off again for a challenge level.
	/// </summary>
	public Transform[] StandardUI;
	
	public Transform ChallengeLevelContainer;
	public UILabel RewardHeader;
	public UILabel ChallengeTimeLimit;
	public UILabel RewardDescription;
	public Component_NGUI_DrawnObjectIcon RewardIcon;
	/// <summary>
	/// SetUpForChallengeLevel turns these objects on for every entry and turns them off only for a
	/// challenge level that has already been completed.
	/// </summary>
	public Transform[] TransientChallengeUI;

	
	/// <summary>
	/// ShowForLevel caches these three fields, and every Set* helper and click handler reads them.
	/// Until the first ShowForLevel they hold their defaults, which are null.
	/// </summary>
	private string m_currentLevelID;
	private WorldMapLocation m_currentLocation;
	private LevelData m_currentLevelData;
	   

	/// <summary>
	/// True only while the transitioner is showing and the panel was last opened for this exact ID.
	/// A hidden panel reports false even for the same ID.
	/// </summary>
	public bool IsShowingFor(string levelID)
	{
		return (levelID == m_currentLevelID && Transitioner.IsShowing);
	}
	
	public void ShowForLevel(string levelID)
	{		
		m_currentLevelID = levelID;
		m_currentLocation = Singleton<WorldMapManager>.Instance.GetLocationForLevelID(levelID);
		m_currentLevelData = LevelDataManager.LevelData[levelID];
		
		UpdateLevelInfo();
		
		Transitioner.Show(false);  // don't dissolve its also in the GuiManager EscStack
		GuiManager.AddToEscStack(Transitioner);
		
		SetUpForChallengeLevel(m_currentLevelData.IsChallenge);
	}
	
	
	private void SetUpForChallengeLevel(bool isChallengeLevel)
	{		
		// This reset comes first so that objects hidden for a completed challenge don't stay
		// hidden when the panel is reused for another level.
		foreach (var ui in TransientChallengeUI) 
			ui.gameObject.SetActive(true);
		
		// The challenge container is on only for challenge levels. For any other level, the method
		// does nothing after this line.
		ChallengeLevelContainer.gameObject.SetActive(isChallengeLevel);
			
		if (isChallengeLevel)
		{
			DrawnObject.CreateIcon_ForNGUI(
				PrefabDB.GetPrefab(m_currentLevelData.ChallengeReward.PrefabName),
				this.RewardIcon, false, false, RenderQueueModifierID.FRONT);
			
			var rewardDesc = "";
			// A dragon reward puts its name on the first line and, on the second line, the
			// localized dragon-power word and the number in parentheses. Any other reward shows
			// just its name.
			if (m_currentLevelData.ChallengeReward.IsAMonsterDef)
				rewardDesc = string.Format("{0}\n({1} {2})", m_currentLevelData.ChallengeReward.Name, 
					I2.Loc.ScriptLocalization.Script.DragonPower, m_currentLevelData.ChallengeReward.AsMonsterDef.DragonPower);
			else
				rewardDesc = m_currentLevelData.ChallengeReward.Name;
			
			RewardDescription.text = rewardDesc;
			// Overwrites the Play, Continue or Play Again text that UpdateLevelInfo put on this
			// label.
			Label_PlayButtonText.text = I2.Loc.ScriptLocalization.Script.Challenge_PlayChallenge;
			
			ChallengeTimeLimit.text = I2.Loc.ScriptLocalization.Script.Time_Limit + " " +Component_NGUI_LevelTimer.FormatTimeSpan(m_currentLevelData.ChallengeTimeLimit);
			
			// bail on all standard UI because we're a challenge level
			foreach (var ui in StandardUI) 
				ui.gameObject.SetActive(false);
			
			// For a challenge that was completed before, the transient challenge objects are
			// hidden as well as the standard UI already hidden above.
			if (m_currentLevelData.EverCompleted)
				foreach (var ui in TransientChallengeUI) 
					ui.gameObject.SetActive(false);
		}				
	}


	/// <summary>
	/// Fills the standard parts of the panel, then picks the play button's label text and energy
	/// cost from the level's save and completion state.
	/// </summary>
	private void UpdateLevelInfo()
	{


		// Undoes any hiding left over from the last time the panel showed a challenge level.
		foreach (var ui in StandardUI) 
			ui.gameObject.SetActive(true);

		SetLevelName();
		SetEggIconsOrBestDragons();
		SetTimeOrDragonPower();
		SetLandHealedOrWinProgressToReward();
		SetHighScore();
		SetVictoryChests();
		
		// A level with an energy cost uses the label beside the energy ring and a free level uses
		// the label without it. Only the chosen label stays active.
		var hasEnergyCost = (m_currentLevelData.EnergyCost > 0);
		var buttonLabel = hasEnergyCost ? Label_PlayButtonText : Label_PlayButtonText_NoEnergyRing;
		
		Label_PlayButtonText.gameObject.SetActive(hasEnergyCost);
		Label_PlayButtonText_NoEnergyRing.gameObject.SetActive(!hasEnergyCost);

		// A save file means a run is in progress, so the text becomes Continue. A paid level then
		// costs its base cost plus one per earlier exit without finishing: a cost of 5 with 2 such
		// exits gives 7, which SetCost then caps at the energy cap. A free level stays free.
		if (Level.LevelSaveFileExists(m_currentLevelID))
		{
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Continue;
			if (m_currentLevelData.EnergyCost > 0 )
				SetCost(m_currentLevelData.EnergyCost + m_currentLevelData.TimesExitedWithoutEnd);
			else
				SetCost(0);
		}
		else if (m_currentLevelData.EverCompleted)
		{
			// A level finished before, with no run in progress, charges only its base cost, the
			// same as a first play in the branch below.
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_PlayAgain;
			SetCost(m_currentLevelData.EnergyCost);
		}
		else
		{
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Play;
			SetCost(m_currentLevelData.EnergyCost);
		}
	}

	/// <summary>
	/// Reads the name from the location's text toggler, or uses an empty name when there is no
	/// toggler. The name goes to the camp label for a home area and to the level label otherwise.
	/// </summary>
	private void SetLevelName()
	{
		string levelName = string.Empty;
		if (m_currentLocation.TextToggler_LevelName != null)
			levelName = m_currentLocation.TextToggler_LevelName.GetText();
		
		// An entry that is neither a level nor a home area gets both labels hidden.
		Label_LevelName.gameObject.SetActive(m_currentLevelData.IsALevel);
		Label_CampName.gameObject.SetActive(m_currentLevelData.IsAHomeArea);
		
		if (m_currentLevelData.IsAHomeArea)
			Label_CampName.text = levelName;
		else
			Label_LevelName.text = levelName;
	}

	/// <summary>
	/// A level shows its high score with thousands separators once completed, and " - " before
	/// that. A home area shows its running score, or "0" when it has no home stats yet.
	/// </summary>
	private void SetHighScore()
	{
		if (m_currentLevelData.IsALevel)
			Label_HighScore.text = (m_currentLevelData.EverCompleted ? Globals.FormatWithCommas(m_currentLevelData.HighScore) : " - " );
		else
			Label_HighScore.text = (m_currentLevelData.HomeStats != null ? Globals.FormatWithCommas(m_currentLevelData.HomeStats.m_runningScore) : "0" );
	}

	/// <summary>
	/// Label_BestTime doubles as the dragon-power readout. A home area shows its dragon power next
	/// to the dragon-power icon. A level shows its best time next to the clock icon, or " - " if it
	/// was never completed.
	/// </summary>
	private void SetTimeOrDragonPower()
	{
		ClockIconObj.SetActive(!m_currentLevelData.IsAHomeArea);
		DragonPowerIconObj.SetActive(m_currentLevelData.IsAHomeArea);
		
		if (m_currentLevelData.IsAHomeArea)
		{
			Label_BestTime.text = (m_currentLevelData.HomeStats != null ? m_currentLevelData.HomeStats.m_dragonPower.ToString() : "0");
		}
		else
		{
			Label_BestTime.text = (m_currentLevelData.EverCompleted ? Timer.GetDisplayString(m_currentLevelData.BestTime, false) : " - " );
		}
	}

	/// <summary>
	/// Shows the energy sprite and the cost only when the cost is positive, capped at the energy
	/// currency cap: a cost of 12 against a cap of 10 shows 10. A cost of zero or less hides the
	/// sprite and leaves the old label text as it was.
	/// </summary>
	private void SetCost(int cost)
	{		
		if (cost > 0)
		{
			var maxEnergyCost = Currencies.CurrencyCaps[CurrencyID.Energy];
			if (cost > maxEnergyCost)
				cost = maxEnergyCost;
			
			EnergySpriteObj.SetActive(true);
			Label_EnergyCost.text = cost.ToString();
		}
		else
		{
			EnergySpriteObj.SetActive(false);
		}		
	}

	/// <summary>
	/// Slot 3 shows healed-land progress for a home area that has stats and win progress toward the
	/// next reward for a level that has progress rewards. In every other case it is hidden.
	/// </summary>
	private void SetLandHealedOrWinProgressToReward ()
	{
		if (m_currentLevelData.IsAHomeArea)
		{
			if (m_currentLevelData.HomeStats == null)
			{
				Slot3Container.SetActive(false);
			}
			else
			{
				Slot3Container.SetActive(true);
				DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab("HomeInfo_HealLand"), DrawnIcon3, false);
				Slot3ProgressSliderWidget.color = Color_ProgressBarDuskBlue;
				
				// With no land at all the slider shows 0 rather than 0/0.
				var totalLand = m_currentLevelData.HomeStats.m_healedLand + m_currentLevelData.HomeStats.m_unhealedLand;			
				float percentDone = totalLand > 0 ? (float)m_currentLevelData.HomeStats.m_healedLand / (float)totalLand : 0f;			
				
				// For example, 3 healed tiles and 1 unhealed tile give a total of 4, the label "3
				// / 4" and a slider value of 0.75.
				Label_ItemsCollected.text = m_currentLevelData.HomeStats.m_healedLand + " / " + totalLand;
				
				Slot3ProgressSlider.value = percentDone;
				// Pushes the new value into the slider's visuals now rather than waiting for the
				// slider's own update.
				Slot3ProgressSlider.ForceUpdate();
			}
		}
		else if (m_currentLevelData.HasProgressRewards)
		{
			Slot3Container.SetActive(true);
			DrawnObject.CreateIcon_ForNGUI(m_currentLevelData.GetProgressRewardPrefab(), DrawnIcon3, false);
			Slot3ProgressSliderWidget.color = Color_ProgressBarLightBlue;
			
			// The label shows the progress over the wins needed for this reward, then the
			// localized wins word. The slider takes the level data's own percentage rather than
			// dividing these two numbers.
			Label_ItemsCollected.text = m_currentLevelData.GetProgressToProgressReward().ToString() + " / " + m_currentLevelData.GetTotalWinsNeededForThisProgressReward().ToString() + " " + I2.Loc.ScriptLocalization.Script.Level_Wins;		
			Slot3ProgressSlider.value = m_currentLevelData.GetProgressPercentToProgressReward();
			Slot3ProgressSlider.ForceUpdate();
		}
		else
		{
			Slot3Container.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the victory chest that a level awards, or hides it. When the chest is hidden, the egg
	/// icons switch to the upper layout at double scale.
	/// </summary>
	private void SetVictoryChests()
	{
		// Any one of these conditions hides the chest: the retention-chest feature is off, the
		// entry is a home area, rewards are still locked, or the level has no free reward egg.
		if (!BrataRen.MergeDragons.MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED ||
		    !m_currentLevelData.IsALevel ||
		    RewardsLocked() ||
		    m_currentLevelData.FreeRewardEgg == null)
		{
			VictoryChestIcon.gameObject.SetActive(false); 
			SetIconPositions(true);
			return;
		}
		
		SetIconPositions(false);
		
		VictoryChestIcon.gameObject.SetActive(true); 
		
		// The chest prefab comes from the level's basic-size list at the manager's current tier
		// index, so that list needs an entry for every tier index the manager can return. The
		// prefab's definition supplies the prefab, the headline and the unlock time.
		var prefabName = m_currentLevelData.TimedChests_BasicSize[BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.GetCurrentTierIndex()];
		var def = MatchObjectDefinition.Definitions[prefabName];
		
		DrawnObject.CreateIcon_ForNGUI(def.Prefab, VictoryChestIcon, true, true, RenderQueueModifierID.FRONT);
		
		// The chest is drawn at half opacity with the Full text when there is no free chest space,
		// and at full opacity with the Guaranteed text when there is. Only the alpha changes: each
		// SpriteRenderer keeps its RGB.
		float opacity = 0.5f;
		if (BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.IsThereFreeSpace())
		{
			Label_Guaranteed.text = I2.Loc.ScriptLocalization.Script.Chest_Guaranteed;
			opacity = 1f;
		}
		else
		{
			Label_Guaranteed.text = I2.Loc.ScriptLocalization.Script.Chest_Full;
		}
		
		var renderers = VictoryChestIcon.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			var c = renderers[i].color;
			renderers[i].color = new Color(c.r, c.g, c.b, opacity);
		}
		
		// The headline goes on the first line, then the chest's unlock time, converted from
		// seconds and formatted with units.
		VictoryChestDescription.text = string.Format(
			"{0}\n{1}",
			def.InfoPanelHeadlineText, 
			BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory.VictoryChestManager.FormatTimeSpanWithUnits(TimeSpan.FromSeconds(def.TimedUnlockSeconds))); 
	}
	
	/// <summary>
	/// The upper layout puts the egg icons at scale 2 and anchors the rewards header at offsets 312
	/// and 374 from its target. The lower layout uses scale 1 and offsets 171 and 233. Both layouts
	/// keep the header 62 units tall, and the top anchor reuses the bottom anchor's target so both
	/// edges follow the same object.
	/// </summary>
	private void SetIconPositions(bool isUpper)
	{
		foreach (var eggIconObj in EggIconObjects)
		{
			var icon = eggIconObj.GetComponent<Component_NGUI_DrawnObjectIcon>();
			icon.m_scale = isUpper ? 2f : 1f;
		}
		
		var rewardHeader = Obj_LabelRewards.GetComponent<UIWidget>();
		if (isUpper)
		{
			rewardHeader.bottomAnchor.Set(rewardHeader.bottomAnchor.target, 0f, 312f);
			rewardHeader.topAnchor.Set(rewardHeader.bottomAnchor.target, 0f, 374f);
		}
		else
		{
			rewardHeader.bottomAnchor.Set(rewardHeader.bottomAnchor.target, 0f, 171f);
			rewardHeader.topAnchor.Set(rewardHeader.bottomAnchor.target, 0f, 233f); 
		}	
	}
	   
	/// <summary>
	/// Clears all three slots before filling them, so icons from a previously shown entry don't
	/// linger. A level gets reward eggs and anything else gets best dragons.
	/// </summary>
	private void SetEggIconsOrBestDragons ()
	{
		// SetEggIcons may turn the rewards header back off when rewards are locked.
		Obj_LabelRewards.SetActive(m_currentLevelData.IsALevel);
        Obj_LabelBestDragons.SetActive(m_currentLevelData.IsAHomeArea);
		
		ClearEggIcon(0);
		ClearEggIcon(1);
		ClearEggIcon(2);
		
		if (m_currentLevelData.IsALevel)
			SetEggIcons();
		else
			SetBestDragons();
	}

	/// <summary>
	/// Shows up to three best dragons for a home area, or the no-eggs label when there are no stats
	/// or no first dragon. Filling stops at the first empty name, so a third dragon after an empty
	/// second one is not shown.
	/// </summary>
	private void SetBestDragons ()
	{
		RewardsLockIconObj.SetActive(false);
		
		bool nothingToDisplay = (
			m_currentLevelData.HomeStats == null || 
			m_currentLevelData.HomeStats.m_bestDragon1 == string.Empty
		);
		
		Label_NoIndigenousEggs.gameObject.SetActive(nothingToDisplay);
	
		if (nothingToDisplay)
			return;
		
		// Note we're intentionally displaying center,left,right = best1,2,3;
		SetEggIcon(MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon1], 1);
		
		if (m_currentLevelData.HomeStats.m_bestDragon2 == string.Empty)
			return;
			
		SetEggIcon(MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon2], 0);
		
		if (m_currentLevelData.HomeStats.m_bestDragon3 == string.Empty)
			return;
		
		SetEggIcon(MatchObjectDefinition.Definitions[m_currentLevelData.HomeStats.m_bestDragon3], 2);
	}
	
	/// <summary>
	/// Locked rewards show only the lock icon. Otherwise the free egg goes in the center slot and
	/// the first chance reward goes on the left. The right slot holds the rare egg when there is
	/// one and retention chests are off, and otherwise the second chance reward, if there is one.
	/// </summary>
	private void SetEggIcons ()
	{
		if (RewardsLocked())
		{
			RewardsLockIconObj.SetActive(true);
			Obj_LabelRewards.SetActive(false);
			Label_NoIndigenousEggs.gameObject.SetActive(false);
		}
		else
		{
			Label_NoIndigenousEggs.gameObject.SetActive(m_currentLevelData.FreeRewardEgg == null);
			Obj_LabelRewards.SetActive(true);
			RewardsLockIconObj.SetActive(false);
			
			if (m_currentLevelData.FreeRewardEgg != null)
				SetEggIcon(m_currentLevelData.FreeRewardEgg, 1);
	
			// if we're the free + chance, we might ALSO have a rare reward egg
			if (m_currentLevelData.FreeReward_Chance1 != null)
				SetEggIcon(m_currentLevelData.FreeReward_Chance1, 0);
	
			// if we have this reward, we don't have the rare ONE.            
			if (m_currentLevelData.RareRewardEgg != null && !BrataRen.MergeDragons.MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED)
				SetEggIcon(m_currentLevelData.RareRewardEgg, 2); // note we don't have a center icon for these
			else
			{
				if (m_currentLevelData.FreeReward_Chance2 != null)
					SetEggIcon(m_currentLevelData.FreeReward_Chance2, 2);
			}
		}
	}
	
	/// <summary>
	/// Rewards stay locked until LevelDataManager reports them unlocked. SetEggIcons and
	/// SetVictoryChests both check this.
	/// </summary>
	private bool RewardsLocked()
	{
		return (!LevelDataManager.UnlockedRewardsYet());
	}
	
	/// <summary>
	/// Turns on slot itemIndex, draws the item's prefab into it, and styles the rarity label with
	/// the rarity's name, text color and shadow color. itemIndex must be a valid index into all
	/// three egg arrays.
	/// </summary>
	private void SetEggIcon(MatchObjectDefinition itemDef, int itemIndex)
	{		
		EggIconObjects[itemIndex].SetActive(true);
		EggRarityLabels[itemIndex].gameObject.SetActive(true);
		
		DrawnObject.CreateIcon_ForNGUI(itemDef.Prefab, EggDrawnObjectIcons[itemIndex], true);		
		EggRarityLabels[itemIndex].text = itemDef.Rarity.Name;
		EggRarityLabels[itemIndex].color = itemDef.Rarity.TextColor;
		EggRarityLabels[itemIndex].effectColor = itemDef.Rarity.TextShadowColor;
	}
	
	private void ClearEggIcon(int eggIndex)
	{
		EggIconObjects[eggIndex].SetActive(false);
		EggRarityLabels[eggIndex].gameObject.SetActive(false);
	}

	/// <summary>
	/// An empty level ID is rejected with an error message. Otherwise the ID, the transitioner and
	/// the cached location are passed on for level entry and energy charging.
	/// </summary>
	public void PlayLevelButtonClicked()
	{
		if (m_currentLevelID == string.Empty)
		{
			GuiManager.ErrorMessage("Trying to enter level when LevelInfoPanel's current level ID is set to an empty string.");
			return;
		}
		
		WorldMapManager.TryEnterLevelAndChargeProperEnergyCost (m_currentLevelID, true, Transitioner, m_currentLocation);
	}
	
	/// <summary>
	/// A home area gets a dragon-power modal: {DRAGONPOWER} in the joined two-part tally text is
	/// replaced with the comma-formatted power, or the none text is used when there are no stats. A
	/// level gets its fastest time wrapped in an NGUI color tag, or the none text if it was never
	/// completed.
	/// </summary>
	public void TimeDragonPowerClicked()
	{
		if (m_currentLevelData.IsAHomeArea) 
		{
			string dragonPower = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_None;
		
			if (m_currentLevelData.HomeStats != null)
			{
				var tallyStr = Globals.FormatWithCommas(m_currentLevelData.HomeStats.m_dragonPower);
				dragonPower = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_TallyA + " " + I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_DragonPower_TallyB;
				dragonPower = dragonPower.Replace("{DRAGONPOWER}", tallyStr);
			}
			
			GuiManager.ShowModal_1Button
			(
				I2.Loc.ScriptLocalization.Script.TotalDragonPower,
				dragonPower,
				I2.Loc.ScriptLocalization.Script.Button_Right,
				true, "LevelInfo_DragonPowerIcon", true
			); 
		}
		else 
		{
			var info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_None;
		
			if (m_currentLevelData.EverCompleted)
			{
				info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_Tally + " " + "[A804FF]" + Timer.GetDisplayString(m_currentLevelData.BestTime, false) + "[-]!";
			}
			
			GuiManager.ShowModal_1Button
			(
				I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_FastestTime_Title,
				info,
				I2.Loc.ScriptLocalization.Script.Button_Okay,
				true, "LevelInfo_Time", false
			);
		}
	}
	
	/// <summary>
	/// Follows the same pattern for the score slot: {HIGHSCOREPOINTS} is replaced with the home
	/// running score or the level high score, comma-formatted, and the none text is the fallback.
	/// </summary>
	public void PointsClicked()
	{
		if (m_currentLevelData.IsAHomeArea) 
		{
			var info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_None;
		
			if (m_currentLevelData.HomeStats != null)
			{
				var tallyStr = Globals.FormatWithCommas(m_currentLevelData.HomeStats.m_runningScore);
				info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_Tally;
				info = info.Replace("{HIGHSCOREPOINTS}", tallyStr);
			}
			
			GuiManager.ShowModal_1Button
			(
				I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HomeScore_Title,
				info,
				I2.Loc.ScriptLocalization.Script.Button_Okay,
				true, "TriPhase_6_Root", false
			);
		}
		else 
		{
			var info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_Points_None;
		
			if (m_currentLevelData.EverCompleted)
			{
				var tallyStr = Globals.FormatWithCommas(m_currentLevelData.HighScore);
				info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_Points_Tally;
				info = info.Replace("{HIGHSCOREPOINTS}", tallyStr);
			}
			
			GuiManager.ShowModal_1Button
			(
				I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_Points_Title,
				info,
				I2.Loc.ScriptLocalization.Script.Button_Okay,
				true, "TriPhase_6_Root", false
			);
		}
	}
	
	/// <summary>
	/// A home area reports its healed land through {TOTALHEALEDLAND}. A level fills {WINSNEEDED}
	/// and {REWARDNAME} into the singular body when exactly 1 win remains, and into the plural body
	/// for any other count, such as 3.
	/// </summary>
	public void RewardHealProgressClicked()
	{
		if (m_currentLevelData.IsAHomeArea)
		{
			var info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_None;
			
			if (m_currentLevelData.HomeStats != null)
			{
				var totalHealedStr = m_currentLevelData.HomeStats.m_healedLand.ToString();
				info = I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_Tally;
				info = info.Replace("{TOTALHEALEDLAND}", totalHealedStr);
			}
				
			GuiManager.ShowModal_1Button
			(
				I2.Loc.ScriptLocalization.Script.Dialog_LevelInfo_HealedLand_Title,
				info,
				I2.Loc.ScriptLocalization.Script.Button_Okay,
				true, "HomeInfo_HealLand", false
			);
		}
		else
		{
			var winsRemaining = m_currentLevelData.GetWinsNeededForNextReward();
			var prefabName = m_currentLevelData.GetProgressRewardPrefabName();
			var singular = (winsRemaining == 1);

			var body = (singular ? I2.Loc.ScriptLocalization.Script.Dialog_MultiWinReward_Body_Singular : I2.Loc.ScriptLocalization.Script.Dialog_MultiWinReward_Body_Plural);
			
			body = body.Replace("{WINSNEEDED}", winsRemaining.ToString());
			body = body.Replace("{REWARDNAME}", MatchObjectDefinition.Definitions[prefabName].Name);
			
			GuiManager.ShowModal_1Button
			(
				I2.Loc.ScriptLocalization.Script.Dialog_MultiWinReward_Progress,
				body,
				I2.Loc.ScriptLocalization.Script.Button_Sweet,
				true, prefabName, true
			);			
		}
	}
	
	/// <summary>
	/// The three reward buttons map to icon slots 0, 1 and 2, which are left, center and right.
	/// </summary>
	public void Reward1Clicked()
	{
		ShowItemInfoForClickedRewardOrDragon(EggDrawnObjectIcons[0].DrawnObj);
	}
	
	public void Reward2Clicked()
	{
		ShowItemInfoForClickedRewardOrDragon(EggDrawnObjectIcons[1].DrawnObj);
	}
	
	public void Reward3Clicked()
	{
		ShowItemInfoForClickedRewardOrDragon(EggDrawnObjectIcons[2].DrawnObj);
	}
	
	/// <summary>
	/// Shows the clicked slot's item name and short description in a modal. A slot with no drawn
	/// object logs an error instead.
	/// </summary>
	public void ShowItemInfoForClickedRewardOrDragon(DrawnObject drawnObj)
	{
		if (drawnObj == null)
		{
			GuiManager.ErrorMessage("Trying to show info for a null DrawnObject in the Reward Items / Best Dragons array.");
			return;
		}
		   
		// Any rareness above Uncommon uses the rare variant of the modal.
		var isRareObject = drawnObj.Definition.Rarity.Rareness > ItemRarenessID.Uncommon;
		GuiManager.ShowModal_1Button
		(
			 drawnObj.Definition.Name,
			 drawnObj.Definition.DescriptionShort_Base,
			I2.Loc.ScriptLocalization.Script.Button_Okay,
			true, drawnObj.Definition.PrefabName, isRareObject
		);			

	}
}
