/*
 * Runs the daily quest feature: it builds a quest catalogue from spreadsheet rows, unlocks the
 * feature after enough camp visits, and picks a weighted random quest suited to the player's
 * won-level count, replacing it once a day at a fixed hour. All quest state lives in one
 * DailyQuest object. That object is either created fresh or rebuilt from save data, and it is
 * written back through GetSaveDataObject. OnEnterCamp handles unlocking and refresh, and the ship
 * and popup components poll the query methods every frame. CollectAvailableItemsFromCamp flies
 * matching camp items into the ship, and CompleteQuest pays out rucksacks and clears the active
 * quest.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
	public class DailyQuestManager
	{
		public const string DATA_FILE_NAME = "_Data_DailyQuests";
		public const string DATA_TAB_NAME = "DailyQuests";

		/// <summary>
		/// OnEnterCamp increments the counter before testing it, so the feature can unlock on the
		/// second camp entry at the earliest: a count of 1 fails and a count of 2 passes.
		/// </summary>
		private const int DAILY_QUEST_CAMP_ENTRY_REQUIREMENT = 2;
		/// <summary>
		/// Hour that GetNextRefreshTime uses to build the local-time refresh moment.
		/// </summary>
		private const int DAILY_QUEST_REFRESH_TIME = 7; // in 24h time
		
		/// <summary>
		/// One key is drawn at random for each new quest; Random.Range with int bounds excludes the
		/// upper bound, so indices 0 to Length-1 can be drawn.
		/// </summary>
		private static readonly string[] QUEST_TEXT_KEYS = new string[]
		{
            "Daily_Quest_Giver_Intro_01",
            "Daily_Quest_Giver_Intro_02",
            "Daily_Quest_Giver_Intro_03",
            "Daily_Quest_Giver_Intro_04",
            "Daily_Quest_Giver_Intro_05",
            "Daily_Quest_Giver_Intro_06",
            "Daily_Quest_Giver_Intro_07",
            "Daily_Quest_Giver_Intro_08",
            "Daily_Quest_Giver_Intro_09",
            "Daily_Quest_Giver_Intro_10",
		};

		/// <summary>
		/// Both collections hold the same DailyQuestData instances, which lets ChooseNewQuest
		/// remove a dataById entry by reference from a pool copied out of allData.
		/// </summary>
		private readonly List<DailyQuestData> allData = new List<DailyQuestData>();
		private readonly Dictionary<string, DailyQuestData> dataById = new Dictionary<string, DailyQuestData>();

		static Vector3 k_KalaSpawnPoint = new Vector3( 5.6f, 5.9f, 0 );

		public DailyQuest quest { get; private set; }

		public bool IsEnabled()
		{
			return quest.isEnabled;
		}

		/// <summary>
		/// Starts fresh quest state from the app-config flag. Dictionary.Add throws on a duplicate
		/// questId, so ids in the rows must be unique.
		/// </summary>
		public DailyQuestManager( ExcelTextDatabase excelData )
		{
			quest = new DailyQuest( MergeDragonsAppConfig.DAILY_QUEST_ENABLED );

			foreach ( var row in excelData.Rows )
			{
				var data = new DailyQuestData( row );
				allData.Add( data );
				dataById.Add( data.questId, data );
			}
		}

		/// <summary>
		/// Restores quest state from save data, while the catalogue is rebuilt from the spreadsheet
		/// just as in the fresh constructor, with the same unique-id requirement.
		/// </summary>
		public DailyQuestManager( ExcelTextDatabase excelData, SaveData_DailyQuest saveData )
		{
			quest = new DailyQuest( saveData );

			foreach ( var row in excelData.Rows )
			{
				var data = new DailyQuestData( row );				
				allData.Add( data );
				dataById.Add( data.questId, data );
			}
		}

		public bool CanEnable()
		{
			return quest.numOfTimesPlayerEnteredCamp >= DAILY_QUEST_CAMP_ENTRY_REQUIREMENT && quest.hasFeature == true;
		}

		public void Enable()
		{
			quest.isEnabled = true;
		}

		/// <summary>
		/// ChooseNewQuest must run before the analytics call, because that call reads
		/// activeQuestInfo, which may be null until a quest is chosen. Once the feature is enabled,
		/// later entries replace the quest only when ShouldRefresh reports the refresh moment has
		/// passed.
		/// </summary>
		public void OnEnterCamp()
		{
			quest.numOfTimesPlayerEnteredCamp++;
			if ( !IsEnabled() )
			{
				if ( CanEnable() )
				{
					Enable();
					SpawnShip();
					ChooseNewQuest();
					GGAnalyticsHelper.SendDailyQuestEvent( quest.activeQuestInfo.questId, "visible" );
				}
			}
			else
			{
				if ( ShouldRefresh() )
				{
					ChooseNewQuest();
				}
			}
		}

		void SpawnShip()
		{
			var drawnObject = DrawnObject.Create( "Kala_Ship" );
			drawnObject.SetRootPosition( k_KalaSpawnPoint );
			drawnObject.Root.GetComponent<Component_DailyQuest_Ship>().SpawnAnimation();
		}

		/// <summary>
		/// Example: a last refresh on Monday at 15:00 gives a refresh moment of Tuesday 07:00, so
		/// an entry at Tuesday 06:59 returns false and one at 07:01 returns true.
		/// </summary>
		public bool ShouldRefresh()
		{
			if ( quest.lastRefreshTime == new DateTime( 1970, 1, 1 ) ) // This would only show when the quest manager is first initialized
			{
				return true;
			}

			var currTime = DateTime.Now;

			var timeToRefresh = currTime > GetNextRefreshTime();
						
			if ( timeToRefresh == false )
			{
				return false;
			}
						
			return true;
		}

		/// <summary>
		/// Returns the span until GetNextRefreshTime; TimeSpan.MinValue comes back only when the
		/// current time is not after the last refresh time.
		/// </summary>
		public TimeSpan GetTimeRemaining()
		{
			var currTime = DateTime.Now;
			var timeOfLastRefresh = quest.lastRefreshTime;

			var timeToRefresh = currTime > timeOfLastRefresh;
			
			if ( timeToRefresh == false )
			{
				return TimeSpan.MinValue;
			}
			
			return GetNextRefreshTime() - currTime;
		}

		/// <summary>
		/// The refresh moment is always the calendar day after the last refresh, at
		/// DAILY_QUEST_REFRESH_TIME, whatever hour that refresh happened: Monday 06:00 and Monday
		/// 23:00 both map to Tuesday 07:00.
		/// </summary>
		DateTime GetNextRefreshTime()
		{
			var lastRefresh = quest.lastRefreshTime.AddDays( 1 );
			return new DateTime( lastRefresh.Year, lastRefresh.Month, lastRefresh.Day, DAILY_QUEST_REFRESH_TIME, 0, 0, DateTimeKind.Local );
		}

		public bool ShouldShowNotLookedIndicator()
		{
			return !quest.playerHasLookedAtQuest;
		}

		public bool ShouldShowProgressIndicator()
		{
			return quest.playerHasLookedAtQuest;
		}

		/// <summary>
		/// The button shows only while an unfinished quest exists and at least one matching,
		/// non-dead item is in the camp.
		/// </summary>
		public bool ShouldShowCollectItemsButton()
		{
			return HasQuest() && !IsCompleted() && GetCountOfRequestedItemAvailableInCamp() > 0;
		}

		public bool ShouldShowCompleteQuestButton()
		{
			return HasQuest() && IsCompleted();
		}

		public void OnQuestPopupOpen()
		{
			quest.playerHasLookedAtQuest = true;
			GGAnalyticsHelper.SendDailyQuestEvent( quest.activeQuestInfo.questId, "click" );
		}

		public void OnTap()
		{
			if ( Singleton<InLevel_UIEventHandler>.Exists )
			{
				Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Show();
			}
		}

		public bool HasQuest()
		{
			return quest.activeQuestInfo != null;
		}

		/// <summary>
		/// Reports a quest being replaced as timed out, then draws from the quests whose levelRange
		/// contains the won-level count. It resets the refresh time and the looked-at flag, so the
		/// new-quest indicator returns.
		/// </summary>
		public DailyQuestActiveInfo ChooseNewQuest()
		{
			if ( HasQuest() )
			{
				GGAnalyticsHelper.SendDailyQuestEvent( quest.activeQuestInfo.questId, "time_out" );
				quest.previousQuestId = quest.activeQuestInfo.questId;
			}
			var pool = new List<DailyQuestData>( allData ).Where( d => d.levelRange.Contains( LevelDataManager.GetNumLevelsWon() ) ).ToList();
			// The previous quest is removed only if another candidate stays in the pool; a
			// previous id missing from dataById would throw KeyNotFoundException.
			if ( !string.IsNullOrEmpty( quest.previousQuestId ) && pool.Count > 1 )
			{
				pool.Remove( dataById[quest.previousQuestId] );
			}
			// Incase there's no quest available for the current level (quest data file does not cover whole range)
			// Pick up the first quest available
			if ( pool.Count == 0 )
			{
				// This fallback needs at least one catalogue row, since indexing an empty allData
				// throws.
				pool.Add( allData[0] );
			}
			quest.activeQuestInfo = new DailyQuestActiveInfo( GetRandomQuest( pool ), QUEST_TEXT_KEYS[UnityEngine.Random.Range( 0, QUEST_TEXT_KEYS.Length )] );
			quest.lastRefreshTime = DateTime.Now;
			quest.playerHasLookedAtQuest = false;

			return quest.activeQuestInfo;
		}

		/// <summary>
		/// Weighted pick that walks the pool, subtracting each weight from rand until rand falls
		/// below a quest's weight. Example: weights 3 and 1 total 4; a rand of 2 picks the first,
		/// and a rand of 3 becomes 0 after subtracting 3, which picks the second.
		/// </summary>
		DailyQuestData GetRandomQuest( List<DailyQuestData> pool )
		{
			var maxWeight = pool.Sum( q => q.weight );
			var rand = UnityEngine.Random.Range( 0, maxWeight );
			foreach ( var quest in pool )
			{
				if ( rand < quest.weight )
				{
					return quest;
				}
				rand -= quest.weight;
			}
			return null;
		}

		#region Quest Info
		public int GetRemainingItemCount()
		{
			return quest.activeQuestInfo.requestedItemCount - quest.activeQuestInfo.collectedItemCount;
		}

		public int GetRequestItemCount()
		{
			return quest.activeQuestInfo.requestedItemCount;
		}

		public int GetCollectedItemCount()
		{
			return quest.activeQuestInfo.collectedItemCount;
		}

		/// <summary>
		/// Uses &gt;= so a collected count above the request still reads as complete; this and the
		/// other getters in the region need an active quest.
		/// </summary>
		public bool IsCompleted()
		{
			return quest.activeQuestInfo.collectedItemCount >= quest.activeQuestInfo.requestedItemCount;
		}

		public string GetQuestText()
		{
			return "Script/" + quest.activeQuestInfo.questTextKey;
		}

		public string GetRequestedItemName()
		{
			return GetItemDefinition( quest.activeQuestInfo.requestedItemId ).Name;
		}

		public int GetRequestedItemLevel()
		{
			return GetItemDefinition( quest.activeQuestInfo.requestedItemId ).VisibleLevel;
		}

		public string GetRewardItemName()
		{
			return GetItemDefinition( quest.activeQuestInfo.rewardedItemId ).Name;
		}

		public int GetRewardItemLevel()
		{
			return GetItemDefinition( quest.activeQuestInfo.rewardedItemId ).VisibleLevel;
		}

		public int GetRewardItemCount()
		{
			return quest.activeQuestInfo.rewardItemCount;
		}

		public int GetBonusChance()
		{
			return Mathf.RoundToInt( quest.activeQuestInfo.bonusChance );
		}

		public int GetNumOfHelp()
		{
			return quest.numOfQuestsCompleted;
		}

		public string GetTimeRemainingFormatted()
		{
			return GGEventDefinition.FormatTimeSpan( GetTimeRemaining() );
		}

		public GameObject GetRequestItemPrefab()
		{
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).Prefab;
		}

		public GameObject GetRewardItemPrefab()
		{
			return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).Prefab;
		}

		#region Object Collection
		/// <summary>
		/// The ship counts as visible when at least one drawn object of the Kala_Ship definition
		/// exists.
		/// </summary>
		public bool IsVisible()
		{
			var shipDefinition = GetItemDefinition( "Kala_Ship" );

			return DrawnObject.DrawnObjectLists.ContainsKey( shipDefinition ) && DrawnObject.DrawnObjectLists[shipDefinition].Count > 0;
		}

		/// <summary>
		/// Returns the first Kala_Ship drawn object; indexing throws when none exists, so callers
		/// depend on SpawnShip having run.
		/// </summary>
		public DrawnObject GetShip()
		{
			var shipDefinition = GetItemDefinition( "Kala_Ship" );
			return DrawnObject.DrawnObjectLists[shipDefinition][0];
		}

		/// <summary>
		/// Counts non-dead camp objects of the requested item, capped at the remaining count.
		/// Example: 5 in camp with 3 requested and 1 collected gives min(5, 2) = 2.
		/// </summary>
		public int GetCountOfRequestedItemAvailableInCamp()
		{
			var itemDefinition = GetItemDefinition(quest.activeQuestInfo.requestedItemId);			
			if ( DrawnObject.DrawnObjectLists.ContainsKey( itemDefinition ) == false ) { return 0; }

			var result = DrawnObject.DrawnObjectLists[itemDefinition].Where(d => d.Dead == false).ToList();
			return Mathf.Clamp( result.Count, 0, GetRemainingItemCount() );
		}

		/// <summary>
		/// The count and object list are captured here. If the quest modal is open, it is hidden
		/// and the flights start 0.5 s later, using the captured values.
		/// </summary>
		public void CollectAvailableItemsFromCamp()
		{
			var collectedCount = Mathf.Min( GetCountOfRequestedItemAvailableInCamp(), GetRemainingItemCount() );

			var kalaShip = GetShip();

			var matchDef = MatchObjectDefinition.Definitions[quest.activeQuestInfo.requestedItemId];
			var objs = DrawnObject.DrawnObjectLists[matchDef].Where(d => d.Dead == false ).ToList();

			if ( Singleton<InLevel_UIEventHandler>.Exists && Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.gameObject.activeSelf )
			{
				Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Hide();

				LeanTween.delayedCall( 0.5f, () =>
				{
					CollectItems( collectedCount, kalaShip, objs );
				});
			}
			else
			{
				CollectItems( collectedCount, kalaShip, objs );
			}
		}

		/// <summary>
		/// Starts one 1-second tween for each of the first count objects. collectedItemCount rises
		/// only as each flight lands, so IsCompleted turns true, and the completion sound plays,
		/// when the last item arrives rather than when the button is pressed.
		/// </summary>
		void CollectItems( int count, DrawnObject ship, List<DrawnObject> objs )
		{
			for ( int i = 0; i < count; i++ )
			{
				var obj = objs[i];

				var trail = Globals.CreateFromPrefab( "ItemTrailFX" );
				trail.transform.SetParent( obj.Root.transform );
				trail.transform.localPosition = Vector3.zero;

				LeanTween.move( obj.Root, ship.DrawnCenter, 1.0f ).setEase( LeanTweenType.easeInOutCubic ).setOnComplete( () =>
				{
					obj.DestroyDrawnObject();

					quest.activeQuestInfo.collectedItemCount++;

					Globals.CreateFromPrefabAt( "ItemHitFX", ship.DrawnCenter );
					Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Kala_ItemHitsShip, 1f );

					if ( IsCompleted() )
					{
						Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Kala_QuestConditionComplete, 1f );
					}
				});
			}
		}

		/// <summary>
		/// With activeQuestInfo cleared at the end, HasQuest is false, so the ship hides and no new
		/// quest is chosen until OnEnterCamp finds ShouldRefresh true.
		/// </summary>
		public void CompleteQuest()
		{
			if ( Singleton<InLevel_UIEventHandler>.Exists && Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.gameObject.activeSelf )
			{
				Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Hide();
			}

			//Rewards
			var rucksack = DrawnObject.CreateAtPointAndSwoopToFreeCell( "QuestGiver_Rucksack", GetShip().DrawnCenter );
			// The loot bundle is emptied first, so the rucksack holds exactly rewardItemCount
			// copies of the reward item, looked up by its prefab name.
			rucksack.CustomLootBundle.Clear();
			for ( int i = 0; i < quest.activeQuestInfo.rewardItemCount; i++ )
			{
                rucksack.CustomLootBundle.AddLoot(DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions[GetRewardItemPrefab().name]));
			}

			var hasBonus = ThrowDiceForBonus();
			if ( hasBonus )
			{
				var bonusRucksack = DrawnObject.CreateAtPointAndSwoopToFreeCell( "QuestGiver_Rucksack_Bonus", GetShip().DrawnCenter );
				bonusRucksack.CustomLootBundle.Clear();
				for ( int i = 0; i < quest.activeQuestInfo.bonusItemCount; i++ )
				{
					bonusRucksack.CustomLootBundle.AddLoot( DrawnObject.Create_SaveData( MatchObjectDefinition.Definitions[quest.activeQuestInfo.bonusItemId] ) );
				}
			}

			GGAnalyticsHelper.SendDailyQuestEvent( quest.activeQuestInfo.questId, "collect" );
			Singleton<AudioManager>.Instance.Play( Singleton<AudioManager>.Instance.SFX_Kala_TapCollectReward, 1f );
			quest.numOfQuestsCompleted++;
			// Recorded so the next ChooseNewQuest can leave this quest out of its pool.
			quest.previousQuestId = quest.activeQuestInfo.questId;
			quest.activeQuestInfo = null;
		}
		#endregion

		/// <summary>
		/// Random.Range(0, 100) with ints yields 0 to 99, so a bonusChance of 25 succeeds on 25 of
		/// the 100 values.
		/// </summary>
		public bool ThrowDiceForBonus()
		{
			return UnityEngine.Random.Range( 0, 100 ) < quest.activeQuestInfo.bonusChance;
		}

		MatchObjectDefinition GetItemDefinition( string objId )
		{
			return MatchObjectDefinition.Definitions[objId];
		}
		#endregion
		
		public SaveData_DailyQuest GetSaveDataObject()
		{
			return quest.GetSaveDataObject();
		}
	}
}
