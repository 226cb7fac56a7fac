using UnityEngine;
using System;
using System.Collections.Generic;

using System.Linq;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.LiveEvent;

namespace BrataRen.MergeDragons
{
	public class GGEventManager : Singleton<GGEventManager>
	{
		public const int GACHA_UNLOCK_THRESHOLD = 30;
		public const int SHOP_UNLOCK_THRESHOLD = 55;
		/// <summary>
		/// Static so OnLoad and OnSave can run without an instance. OnLoad keeps the list it is
		/// given and OnSave hands back the same list, so in-place edits reach the save.
		/// </summary>
		private static List<SaveData_Event> userEventData = new List<SaveData_Event>();
		private GGEventDefinition eventDefinition;
		private GGTimedEventOffer timedEventOffer;
		private bool _isEventLoaded = false;

		private SaveData_Event currentEventSaveData;

		public GGEventManager ()
		{
		}

		public void Init()
		{
			LoadEvent();
		}

		public static void OnLoad ( SaveData_PlayerData data )
		{
			userEventData = data.eventsData;
		}

		public static void OnSave ( SaveData_PlayerData data )
		{
			data.eventsData = userEventData;
		}



		private void OnEventSuccess(LiveEventRO i_liveEventRO)
		{
			Debug.Log("--------------------->>> GetLiveEvent-->onSuccess id:" + i_liveEventRO.ID + " name:" + i_liveEventRO.Name + " desc:" + i_liveEventRO.Description);
			Debug.Log("--------------------->>> GetLiveEvent-->onSuccess status:" + i_liveEventRO.Status + 
				" teaseTime: " + i_liveEventRO.TeaserStartDateTimestamp + 
				" startTime:" + i_liveEventRO.StartDateTimestamp + 
				" endTime: " + i_liveEventRO.EndDateTimestamp +
				" custom data: " + i_liveEventRO.CustomData);
			
			eventDefinition = new GGEventDefinition(i_liveEventRO);
			timedEventOffer = new GGTimedEventOffer(3000, 1100, 60);

			// Set on both success and error, so it means the backend request has finished, not
			// that an event exists. eventDefinition stays null after an error.
			_isEventLoaded = true;


			//lets check to see if we have saved data for this event.  If we do then fetch it.  If we don't then create it
			currentEventSaveData = GetEventSaveDataById(eventDefinition.GetLevelId());
			// Save data is keyed by the event level id, so progress and seen flags carry over when
			// the same event is loaded again.
			if (currentEventSaveData == null)
			{
				currentEventSaveData = new SaveData_Event();
				currentEventSaveData.m_eventId = eventDefinition.GetLevelId();
				currentEventSaveData.m_eventProgress = 0;
				currentEventSaveData.m_hasUserStartedEvent = false;
				currentEventSaveData.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
				currentEventSaveData.m_timeOfLastFreeGacha = 0;
				currentEventSaveData.m_hasTeaserBeenShown = false;
				currentEventSaveData.m_hasEventStartedBeenShown = false;
				currentEventSaveData.m_eventName = eventDefinition.GetEventName();

				// Tier thresholds are copied into the save so ended events can be checked later
				// without the server definition.
				string[] iter_rewardIds = new string[i_liveEventRO.RewardData.Tiers.Count];
				int[] iter_rewardProgress = new int[i_liveEventRO.RewardData.Tiers.Count];
				for (int i = 0; i < i_liveEventRO.RewardData.Tiers.Count; i++)
				{
					iter_rewardIds[i] = i_liveEventRO.RewardData.Tiers[i].RewardObjectID;
					iter_rewardProgress[i] = i_liveEventRO.RewardData.Tiers[i].Tier;
				}

				currentEventSaveData.m_rewardIds = iter_rewardIds;
				currentEventSaveData.m_rewardProgressThresholds = iter_rewardProgress;

				currentEventSaveData.m_hasUserSeenEventOverPopup = false;
				currentEventSaveData.m_hasUserSeenDoubleOffer = false;
				userEventData.Add(currentEventSaveData);
				SaveLoad.SavePlayerData();
			}
			else
			{
				//lets update the end time incase it changed
				if (currentEventSaveData.m_timeOfEventEnd != i_liveEventRO.EndDateTimestamp)
				{
					// The server end time takes precedence, so an extended or shortened event
					// expires at the new time.
					currentEventSaveData.m_timeOfEventEnd = i_liveEventRO.EndDateTimestamp;
					SaveLoad.SavePlayerData();
				}
			}
		}

		public bool CheckForEventOverPopup()
		{
			// Events with no backend are local. They never expire offline, so no end popup is
			// shown.
			if (!GGServices.GetGameBackendService().IsAvailable)
				return false; //we don't want to do anything here if dealing with local events since they don't expire when played offline
			
			DateTime current_time = DateTime.UtcNow;
			//lets add the server delta so that all channels are affected correctly
			current_time = current_time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);

			foreach (SaveData_Event iter_userEventData in userEventData)
			{
				// Entries without reward ids are skipped because the threshold arrays are needed
				// below.
				if (iter_userEventData.m_rewardIds == null)
					continue;
				
				//lets get the current time to compare it to the event timer
				DateTime eventEndTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(iter_userEventData.m_timeOfEventEnd);
				// m_timeOfEventEnd is in Unix seconds (UTC). The event counts as over only
				// strictly after that moment.
				bool doesTimerRunOut = (current_time > eventEndTime);
				
				
				//lets check to make sure the current saved progress doesn't mean it should have played off.  We can usually assume that because we would have seen the ending, but players can get in weird conditions
				bool shouldShowOverPopup = !iter_userEventData.m_hasUserSeenEventOverPopup && doesTimerRunOut;
				
				if (shouldShowOverPopup)
				{
					// Counts the tiers reached: it is the index of the first threshold above
					// progress. With thresholds {10,25,50,80,120} and progress 60, three are
					// unlocked. If progress meets every threshold, the count is the array length;
					// with no thresholds it is 0.
					int iter_numRewardsUnlocked = iter_userEventData.m_rewardProgressThresholds.Length;
					for (int i = 0; i < iter_userEventData.m_rewardProgressThresholds.Length; i++)
					{
						if (iter_userEventData.m_eventProgress < iter_userEventData.m_rewardProgressThresholds[i])
						{
							iter_numRewardsUnlocked = i;
							break;
						}
					}
					
					Debug.LogFormat("Num rewards Unlocked: {0}, total rewards: {1}", iter_numRewardsUnlocked, iter_userEventData.m_rewardProgressThresholds.Length);
					
					// The popup appears only when more than three tiers were reached. Otherwise
					// the flag is set silently so the event is not checked again. Returning after
					// the first popup means at most one shows per call.
					if (iter_numRewardsUnlocked > 3)
					{
						ShowEventOverPopupForEventID(iter_userEventData.m_eventId);
						
						return true;
					}
					else
					{
						//no need to show anything, just lets update the saved data
						iter_userEventData.m_hasUserSeenEventOverPopup = true;
						SaveLoad.SavePlayerData();
					}
				}
			}
			
			return false;
		}

		/// <summary>
		/// Same tier check as CheckForEventOverPopup, tracked by the double-offer flag instead.
		/// </summary>
		public void CheckToShowEventDoublePopup()
		{
			if (!GGServices.GetGameBackendService().IsAvailable)
				return; //we don't want to do anything here if dealing with local events since they don't expire when played offline
			
			DateTime current_time = DateTime.UtcNow;
			//lets add the server delta so that all channels are affected correctly
			current_time = current_time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
			
			foreach (SaveData_Event iter_userEventData in userEventData)
			{
				if (iter_userEventData.m_rewardIds == null)
					continue;
				
				//lets get the current time to compare it to the event timer
				DateTime eventEndTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(iter_userEventData.m_timeOfEventEnd);
				bool doesTimerRunOut = (current_time > eventEndTime);
				
				
				//lets check to make sure the current saved progress doesn't mean it should have played off.  We can usually assume that because we would have seen the ending, but players can get in weird conditions
				bool shouldShowOverPopup = !iter_userEventData.m_hasUserSeenDoubleOffer && doesTimerRunOut;
				
				if (shouldShowOverPopup)
				{
					int iter_numRewardsUnlocked = iter_userEventData.m_rewardProgressThresholds.Length;
					for (int i = 0; i < iter_userEventData.m_rewardProgressThresholds.Length; i++)
					{
						if (iter_userEventData.m_eventProgress < iter_userEventData.m_rewardProgressThresholds[i])
						{
							iter_numRewardsUnlocked = i;
							break;
						}
					}
					
					Debug.LogFormat("Num rewards Unlocked: {0}, total rewards: {1}", iter_numRewardsUnlocked, iter_userEventData.m_rewardProgressThresholds.Length);
					
					if (iter_numRewardsUnlocked > 3)
					{
						ShowEventDoublePopupForEventID(iter_userEventData.m_eventId);
						
						// ShowEventDoublePopupForEventID does nothing outside the home area and
						// leaves the flag unset, so the same event is offered again on a later
						// call.
						return;
					}
					else
					{
						//no need to show anything, just lets update the saved data
						iter_userEventData.m_hasUserSeenDoubleOffer = true;
						SaveLoad.SavePlayerData();
					}
				}
			}
		}


		public void ShowEventOverPopupForEventID(string eventId)
		{
			SaveData_Event event_match = GetEventSaveDataById(eventId);
			// The flag is saved before the popup opens, so the popup is never shown twice even if
			// the UI call fails. An entry for eventId must exist.
			event_match.m_hasUserSeenEventOverPopup = true;
			SaveLoad.SavePlayerData();

			if (Game.InWorld)
				Singleton<WorldMap_UIEventHandler>.Instance.ShowEventOverPopup(event_match);
			else
				Singleton<InLevel_UIEventHandler>.Instance.ShowEventOverPopup(event_match);
		}

		public void ShowEventDoublePopupForEventID(string eventId)
		{
			if (Game.InAHomeArea) //we only ever want to show this in the meta home area
			{
				SaveData_Event event_match = GetEventSaveDataById(eventId);
				event_match.m_hasUserSeenDoubleOffer = true;
				SaveLoad.SavePlayerData();

				Singleton<InLevel_UIEventHandler>.Instance.ShowEventDoublePopup(event_match.m_eventName, event_match.m_rewardIds, event_match.m_rewardProgressThresholds, event_match.m_eventProgress);
			}
		}


		private void OnEventError(GameBackendServiceException ex)
		{
			Debug.Log("--------------------->>> GetLiveEvent-->onError " + ex);
			_isEventLoaded = true;
		}

		private void LoadEvent()
		{
			// The result arrives later through OnEventSuccess or OnEventError.
			GGServices.GetGameBackendService().GetLiveEventBackendService().GetActiveLiveEvent(OnEventSuccess, OnEventError);
		}

		public GGEventDefinition GetCurrentEvent()
		{
			return eventDefinition;
		}

		public GGTimedEventOffer GetCurrentOffer()
		{
			return timedEventOffer;
		}

		public bool IsEventLoaded()
		{
			return _isEventLoaded;
		}

		public SaveData_Event GetEventSaveDataForCurrentEvent()
		{
			return currentEventSaveData;
		}

		public bool HasEventBeenStarted(string levelId)
		{
			if (GetEventSaveDataById(levelId) != null)
				return GetEventSaveDataById(levelId).m_hasUserStartedEvent;

			return false;
		}

		public void AddLevelToStartedList(string levelId)
		{
			// The save is written even when no entry matches levelId.
			if (GetEventSaveDataById(levelId) != null)
				GetEventSaveDataById(levelId).m_hasUserStartedEvent = true;
			
			SaveLoad.SavePlayerData();
		}

		public bool HasEventBeenTeased(string levelId)
		{
			if (GetEventSaveDataById(levelId) != null)
				return GetEventSaveDataById(levelId).m_hasTeaserBeenShown;
			
			return false;
		}

		public void SetLevelToTeaserShown(string levelId)
		{
			GetEventSaveDataById(levelId).m_hasTeaserBeenShown = true;
			SaveLoad.SavePlayerData();
		}

		public bool HasEventStartPromoBeenShown(string levelId)
		{
			// A started event counts as promo shown, so the start promo is skipped once the player
			// has entered.
			if (GetEventSaveDataById(levelId) != null)
				return GetEventSaveDataById(levelId).m_hasUserStartedEvent || GetEventSaveDataById(levelId).m_hasEventStartedBeenShown;


				return false;
		}

		public void SetEventStartPromoShown(string levelId)
		{
			GetEventSaveDataById(levelId).m_hasEventStartedBeenShown = true;
			SaveLoad.SavePlayerData();
		}

		public bool AreEventsUnlockedForPlayer()
		{
			// Events unlock once this level has been won at least once.
			LevelData season1TutLevel = LevelDataManager.LevelData["Level_Grasslands_3"];

			return (season1TutLevel.TimesWon > 0);
		}

		/// <summary>
		/// Only started events count, and the saved end time is used, so this works without the
		/// backend.
		/// </summary>
		public bool AreAnyEventsUnderway()
		{
			foreach (SaveData_Event iter_save in userEventData)
			{
				if (iter_save.m_hasUserStartedEvent)
				{
					DateTime current_time = DateTime.UtcNow;
					current_time = current_time.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);

					//lets get the current time to compare it to the event timer
					DateTime eventEndTime = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(iter_save.m_timeOfEventEnd);
					bool isEventStillRunning = current_time < eventEndTime;

					if (isEventStillRunning)
					{
						return true;
					}
				}
			}

			return false;
		}

		public bool ShouldShowEventButtonOffline()
		{
			return AreEventsUnlockedForPlayer() && !GGServices.GetGameBackendService().IsAvailable && AreAnyEventsUnderway();
		}

		public bool DoesCurrentAndActiveEventExist()
		{
			return AreEventsUnlockedForPlayer() && GGServices.GetGameBackendService().IsAvailable && eventDefinition != null && !(eventDefinition.GetEventState() == GGEventDefinition.EventState.Finished);
		}

		public void EnterEvent()
		{
			GGAnalyticsHelper.SendEventFunnelEvent(Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventName(), "confirm_okay");

			GGEventDefinition event_def = Singleton<GGEventManager>.Instance.GetCurrentEvent();
			string level_id = event_def.GetLevelId();

			WorldMapManager.TryEnterLevelAndChargeProperEnergyCost(level_id, true, null, null);
		}

		/// <summary>
		/// Returns the first entry with a matching id, or null when there is none.
		/// </summary>
		public static SaveData_Event GetEventSaveDataById(string eventId)
		{
			SaveData_Event iter_match = null;
			foreach (SaveData_Event iter_saveData in userEventData)
			{
				if (iter_saveData.m_eventId == eventId)
				{
					iter_match = iter_saveData;
					break;
				}
			}

			return iter_match;
		}


		////------------------------------------------------------
		//Event related methods
		public int GetCurrentEventCurrency()
		{
			// currentEventSaveData is null until OnEventSuccess has run.
			return currentEventSaveData.m_eventProgress;
		}

		
		
		public List<MatchObjectDefinition> RecieveEventCurrency(int value)
		{
			// Progress is read before the points are added so the tiers crossed can be worked out.
			GGEventProgress progress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
			
			// At max level the points are dropped and an empty list is returned, never null, so
			// OnPurchaseEventOffer can still append gems to it.
			if (progress.level == eventDefinition.GetMaxLevel()) // can't earn more resources at max level
				return new List<MatchObjectDefinition>();
			
			currentEventSaveData.m_eventProgress += value;
			SaveLoad.SavePlayerData();
			
			Debug.Log("Total Event Currency Collected: " + GetCurrentEventCurrency());
			
			GGEventProgress updatedProgress = eventDefinition.GetEventProgress(GetCurrentEventCurrency());
			List<GGEventRewardTier> ggEventRewardTiers = eventDefinition.GetRewardTiersBetween(progress.level, updatedProgress.level);
			
			if (Game.InLevelOrHome && Game.Instance.CurrentLevel.Data.IsEventLevel) // update visual progress bar if event is going on
			{
				Singleton<Component_NGUI_EventBar>.Instance.AnimateIncrease(progress.progressInCurrentTier, updatedProgress.progressInCurrentTier, ggEventRewardTiers);
				Singleton<InLevel_UIEventHandler>.Instance.LiveEventModal.SetProgress(updatedProgress.level, updatedProgress.progressInCurrentTier, updatedProgress.pointsInCurrentTier);
			}
			
			List<MatchObjectDefinition> rewardObjectDefs = new List<MatchObjectDefinition>();
			if (updatedProgress.level > progress.level) // level up!
			{
				// One reward is granted per tier crossed. Going from level 2 to 4 grants the tiers
				// at indexes 2 and 3.
				for (int i = progress.level; i < updatedProgress.level; i++)
				{
					GGEventRewardTier reward_tier = eventDefinition.GetRewardTierAtIndex(i);
					
					string matchObjId = reward_tier.rewardId;
					if (MatchObjectDefinition.Definitions.ContainsKey(matchObjId))
					{
						MatchObjectDefinition matchObjectDef = MatchObjectDefinition.Definitions[matchObjId];
						rewardObjectDefs.Add(matchObjectDef);
						
						// Analytics reports the tier number starting at 1.
						if (reward_tier != null)
							GGAnalyticsHelper.SendEventRewardEvent(eventDefinition.GetEventName(), (reward_tier.level + 1).ToString(), matchObjectDef);
					}
					
					// Outside the home area each reward is kept for the next game. In the home
					// area the caller gets the list and must place the rewards itself.
					if (!Game.InAHomeArea)
						SaveLoad.AddItemToSavedBringHomeRewards(matchObjId); //add to savedata so we can instantly drop it in next game
				}
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_RewardObtained, 1f);
			}
			else
				Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_GaugeUp, 1f);

			return rewardObjectDefs;
		}

		public void RefreshEventUI(GGEventProgress progress = null) {
			if (progress == null) {
				progress = eventDefinition.GetEventProgress(GetCurrentEventCurrency()); }

			Singleton<Component_NGUI_EventBar>.Instance.SetReward(progress.rewardId);
			Singleton<Component_NGUI_EventBar>.Instance.SetCurrentRewardProgress(progress.progressInCurrentTier, progress.pointsInCurrentTier);
			Singleton<Component_NGUI_EventBar>.Instance.SetOverallRewardProgress(progress.level);
			// The modal level is capped at max level minus one, so a finished event still shows
			// the last tier.
			Singleton<InLevel_UIEventHandler>.Instance.LiveEventModal.SetProgress(Mathf.Min(progress.level, eventDefinition.GetMaxLevel() - 1), progress.progressInCurrentTier, progress.pointsInCurrentTier);
		}

		public void OnPurchaseEventOffer()
		{
			//lets record that the timed offer for this event has been purchased
			ShopSaveManager.EventTimedOfferPurchased(GetUniqueEventIdForTimedOffer());

			if (Game.InLevelOrHome)
			{
				Singleton<InLevel_UIEventHandler>.Instance.UpdateTimedEventOfferButton(Game.Instance.CurrentLevel.Data.IsAHomeArea, Game.Instance.CurrentLevel.Data.IsEventLevel);
			}

			// In an event level the rewards go home with the player, and in the home area they
			// drop inside an orb. If neither holds, only the premium currency is credited.
			bool isPlayingGame = Game.InLevelOrHome && Game.Instance.CurrentLevel.Data.IsEventLevel;
			bool isInMetaGame = Game.InAHomeArea;

			GGTimedEventOffer timedOffer = GetCurrentOffer();
			Currencies.Credit( CurrencyID.Premium, timedOffer.gemAmount, EnumEconEarnType.IAP, null, null, null);

			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_BuyFromShop, 1f);

			//lets generate the rewards.  If we are playing a match then save them to bring home.  If we are in the meta game then award an orb with the items in it
			if (isPlayingGame)
			{
				MatchObjectDefinition gemDef = MatchObjectDefinition.Definitions["Treasure_Gem_1"];
				SaveLoad.AddItemToSavedBringHomeRewards(gemDef.PrefabName);
				SaveLoad.AddItemToSavedBringHomeRewards(gemDef.PrefabName);
				RecieveEventCurrency(timedOffer.resourceAmount);
			}
			else if (isInMetaGame)
			{
				// The tier rewards and the two gems end up in one orb. In the home area
				// RecieveEventCurrency does not also store them as bring-home rewards.
				List<MatchObjectDefinition> rewardObjDefs = RecieveEventCurrency(timedOffer.resourceAmount);
				MatchObjectDefinition gemDef = MatchObjectDefinition.Definitions["Treasure_Gem_1"];
				rewardObjDefs.Add(gemDef);
				rewardObjDefs.Add(gemDef);

				DropRewardsInsideOrb(rewardObjDefs.ToArray());
			}
		}

		#region Gacha

		/// <summary>
		/// A free gacha spin is due a day (server time) after the last one; the first is free.
		/// </summary>
		private const long k_secondsBetweenFreeGachas = 24 * 60 * 60;

		private long GetServerTimeSeconds()
		{
			DateTime current_time = DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta);
			return (long)(current_time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		public bool IsFreeGachaDue()
		{
			return GetServerTimeSeconds() - currentEventSaveData.m_timeOfLastFreeGacha >= k_secondsBetweenFreeGachas;
		}

		/// <summary>
		/// Pays for a gacha spin: free when the free spin is due, otherwise with the event
		/// currency. With too little currency nothing is taken and false comes back.
		/// </summary>
		public bool PayForGachaSpin(int cost)
		{
			if (IsFreeGachaDue())
				currentEventSaveData.m_timeOfLastFreeGacha = GetServerTimeSeconds();
			else if (GetCurrentEventCurrency() >= cost)
				currentEventSaveData.m_eventProgress -= cost;
			else
				return false;

			SaveLoad.SavePlayerData();
			RefreshEventUI();
			return true;
		}

		/// <summary>
		/// The prize, one of the event's tier rewards, goes home with the player as the tier
		/// rewards won on the event level do.
		/// </summary>
		public void GiveGachaPrize(string prizeId)
		{
			SaveLoad.AddItemToSavedBringHomeRewards(prizeId);
			Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_RewardObtained, 1f);
		}

		#endregion

		public string GetUniqueEventIdForTimedOffer()
		{
			// Each event level gets its own purchase record, so buying one event's offer does not
			// mark another's.
			return "event_timed_offer_" + eventDefinition.GetLevelId();
		}

		#region Orb Generation

		//creates a reward orb holding the given objects and drops it onto the board
		private void DropRewardsInsideOrb(MatchObjectDefinition [] objs)
		{
			// With no objects no orb is made. The first object becomes the orb and the rest are
			// added as treasure inside it.
			if (objs.Length == 0) {
				return; }
			
			DrawnObject orb = LootOrb.Create(objs[0].Prefab);
			LootOrb looter = orb.GetComponent<LootOrb>();
			
			foreach (MatchObjectDefinition obj in objs.Skip(1))
			{
				looter.AddTreasure(obj.Prefab);
			}
			
			orb.ScaleRestingScale(1.5f);
			orb.RestoreLocalScale();
			orb.MakeImmuneToDeathOnCreation = true;
			orb.SetLabel( I2.Loc.ScriptLocalization.Script.Level_OrbRewardsLable );
			
			GameObject particle = Globals.CreateFromPrefab("ParticleRoot_LevelLootOrb");
			particle.transform.parent = orb.transform;
			particle.transform.localPosition = new Vector3(0f, 0.3f, 0.2f);
			
			// When no cell is nearest the screen center, the orb drops onto any free cell.
			MetaCell toCell = Singleton<Board>.Instance.GetClosestMetaCellToScreenCenter();
			if (toCell != null) {
				Globals.SwoopDropToMetaCell(orb, toCell, orb.Position2D);
			} else {
				Globals.SwoopDropToFreeMetaCell(orb); //drop somewhere random
			}
		}
		#endregion
	}
}
