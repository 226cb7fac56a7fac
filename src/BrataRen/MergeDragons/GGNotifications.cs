using System;
using I2.Loc;
using UnityEngine;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Notifications;

namespace BrataRen.MergeDragons
{
	/// <summary>
	/// Wrapper around the push notification service for local notifications
	/// </summary>
	public class GGNotifications
	{
		/// <summary>
		/// A missing key reads as false, so local notifications default to off until the player
		/// toggles them.
		/// </summary>
		private const string KEY__LOCAL_NOTIF = "local_notif_toggle";
		private const string KEY__MIGRATION = "local_notif_migration"; // key to handle moving from prev notif system

		/// <summary>
		/// Gets or sets a value indicating whether local notifications are set to ON by the user.
		/// NOTE! that this flag only indicates if the user has toggled notifications at all. Notifications 
		/// may be toggled ON without permission if user is on iOS < 10.0. Use isPermissionGranted to know 
		/// if apple permission has been explicitly granted
		/// </summary>
		/// <value><c>true</c> if is local notifications on; otherwise, <c>false</c>.</value>
		public bool isLocalNotificationsOn {
			get {
				return GGServices.GetDB().GetBool( KEY__LOCAL_NOTIF, false );
			}
			set {
				GGServices.GetDB().SetBool( KEY__LOCAL_NOTIF, value );
			}
		}

		/// <summary>
		/// True if the user has given apple permission to receive push notifications. You must
		/// call AskForPermission() in order to properly use this flag
		/// </summary>
		public bool isPermissionGranted {
			get { 
				return GGServices.GetPushNotification().HasPermission();
			}
		}

		/// <summary>
		/// True if local notifications are enabled for this game. 
		/// </summary>
		/// <value><c>true</c> if is local notifications on; otherwise, <c>false</c>.</value>
		public bool isFeatureEnabled {
			get {
				return MergeDragonsAppConfig.LOCAL_NOTIFICATIONS_ENABLED;
			}
		}



		/// <summary>
		/// calling this method will ask the user for push notification authorization. Calling 
		/// this method is safe even if notifs are globally disabled
		/// </summary>
		public void AskForPermission() {
			// With the feature disabled, no registration happens at all.
			if( !isFeatureEnabled )
				return;
			
			GGServices.GetPushNotification().RegisterForPushNotification();
		}

		/// <summary>
		/// Migration runs at most once. It happens only if the toggle key exists (HasKey is true
		/// whether the stored value is on or off) and the migration flag is unset. The flag is then
		/// set so later launches skip it.
		/// </summary>
		public void OnLaunch() {
			// first everytime the game is launched we need to check if we need to do a migration for
			// the users who have already turned notifications on
			bool hasUserDataBeenSent = GGServices.GetDB().HasKey( KEY__LOCAL_NOTIF ); // this key only appears for users who have used this toggle a long time ago
			bool hasMigrationBeenDone = GGServices.GetDB().GetBool( KEY__MIGRATION, false );
			if( !hasMigrationBeenDone && hasUserDataBeenSent ) 
			{
				Debug.Log( "[Notifications] Migrating user from previous provider" );
				// migrate user over if needed
				GGServices.GetPushNotification().RegisterForPushNotification();
				
				// set migration as done
				GGServices.GetDB().SetBool( KEY__MIGRATION, true );
			}
		}

		/// <summary>
		/// Toggles the local portion of notifications on/off. Trying to turn notifications
		/// on will ask for apple permission first and will query isPermissionGranted if needed
		/// </summary>
		public void ToggleLocalNotifications() {

			if( !isFeatureEnabled )
				return;

			// toggle it!
			isLocalNotificationsOn = !isLocalNotificationsOn;

			// Permission is requested only on the switch to on. Turning off just stores false.
			if( isLocalNotificationsOn ) {
				// if the user has just turned it on, we need to ask apple for permission to fire notifications
				AskForPermission();
			}

		}

		/// <summary>
		/// schedules a sequence of critical notifications (specifically chalice and retention ones) to 
		/// occur
		/// </summary>
		public void ScheduleNotifications() {
			// Nothing is scheduled unless both the game-wide feature and the player's toggle are
			// on.
			if( !isFeatureEnabled || !isLocalNotificationsOn )
				return;

			// chalice notification first (its important!)
			ScheduleChaliceNotification();
			// schedule retention notifications
			ScheduleRetentionNotifications();
			// dragon sleep notificiation
			ScheduleDragonSleepNotification();
		}

		public void ClearAllNotifications() {
			LocalNotifications.ClearAll();
		}

		/// <summary>
		/// Schedules retention notificiations 
		/// </summary>
		private void ScheduleRetentionNotifications() {

				ScheduleLocalNotification( ScriptLocalization.Script.Notifications_1Day_NoPlay, DateTime.Now.AddDays( 1 ) );
				ScheduleLocalNotification( ScriptLocalization.Script.Notifications_7Days_NoPlay, DateTime.Now.AddDays( 7 ) );
		}

		/// <summary>
		/// schedules the notification based on the next time your chalice will be full
		/// </summary>
		private void ScheduleChaliceNotification() {
			int maxEnergy = Currencies.CurrencyCaps[ CurrencyID.Energy ];
			int currentEnergy = Currencies.CurrencyAmounts[ CurrencyID.Energy ];
				
			// Example: cap 30, current 27 gives 3 energy missing. At cap or above, no notification
			// is scheduled.
			int relativeEnergyDiff = maxEnergy - currentEnergy;

			// user must be missing energy to view notification
			if( relativeEnergyDiff > 0 ) {

				// energy will be eligible to be generated based off this time somewhere between [now]-[this]. so if
				// a 45 second timeout is set, the notification can be as late as 45 seconds in the future from right
				// now
				TimeStamp chaliceFull = Currencies.s_nextEnergyTime;

				// With no pending energy timer there is nothing to time the notification against,
				// so it is skipped.
				if( chaliceFull != null ) {
					// Example: next energy in 40 s, one energy every 120 s, 3 missing gives 40 + 2
					// × 120 = 280 s until full.
					int sToWaitForChalice = chaliceFull.SecondsLeft;

					// this is the number of seconds til the next energy will drop on average
					int sToWaitBetweenEnergyDrops = Currencies.k_energyEveryNSeconds;

					// determine how many more seconds in total til chalice will be full
					int sTotalToWaitForChaliceToFill = sToWaitForChalice + ( ( relativeEnergyDiff - 1 ) * sToWaitBetweenEnergyDrops );
			
					// schedule notification based off above information
					ScheduleLocalNotification( ScriptLocalization.Script.Notifications_Energy_Full, DateTime.Now.AddSeconds( sTotalToWaitForChaliceToFill ) );
				}

			}

		}

		/// <summary>
		/// schedules a notification for when you have dragons at home who need relaxation
		/// </summary>
		private void ScheduleDragonSleepNotification() {

			// get the home level
			SaveData_Level homeLevel = Level.LoadSaveFileWithID( "Level_Home" );

			// if we have a save of it, lets proceed
			if( homeLevel != null && homeLevel.m_drawnObjectsData != null ) {
				bool hasHomes = false;
				// Starting at int.MinValue lets the first qualifying home always set the value.
				// The later > 0 check drops results that are not in the future.
				int maxSecsTilAllAwake = int.MinValue;

				// look thru all homes
				foreach( var drawnObjectSaveFile in homeLevel.m_drawnObjectsData ) {
					if( drawnObjectSaveFile.m_exists_monsterHome ) {
						SaveData_MonsterHome monsterHome = drawnObjectSaveFile.m_monsterHomeComponent;

						// make sure homes have dragons in them and we have an appointment
						if( monsterHome.m_existsSleepAppt && drawnObjectSaveFile.Definition != null && monsterHome.m_sleeperGuids != null ) {
							hasHomes = true;
							int numDragonsSleeping = monsterHome.m_sleeperGuids.Count;
							// FloatRegister2 is multiplied by 60, giving seconds per dragon.
							float timeToSleepPerDragonSecs = drawnObjectSaveFile.Definition.FloatRegister2 * 60f;

							// get the number of seconds that will full pass after the current set appointment
							// has expired
							long currTime = ( long ) monsterHome.m_sleepTimeAppointment.m_timestamp - ( long ) ( ulong ) new TimeStamp();

							// we want a notification AT LEAST 30 seconds after all dragons have alread been awake
							// so lets set that value to ensure they cant get showin the past at all
							int minSecondsToWaitForAwakeDragons = UnityEngine.Mathf.Clamp( numDragonsSleeping - 1, 0, int.MaxValue );

							// schedule
							int secsTilAnswerModalTime = Mathf.CeilToInt( ( float ) currTime + minSecondsToWaitForAwakeDragons * timeToSleepPerDragonSecs );
							if( secsTilAnswerModalTime > maxSecsTilAllAwake ) {
								maxSecsTilAllAwake = secsTilAnswerModalTime;
							}

						}
					}
				}

				// after checking all homes, we schedule a notification if we need to
				if( hasHomes && maxSecsTilAllAwake > 0 ) {
					
					ScheduleLocalNotification(ScriptLocalization.Script.Notifications_Dragons_Awake, DateTime.Now.AddSeconds(maxSecsTilAllAwake));
				}
			}

		}

		private void ScheduleLocalNotification(string text, DateTime fireTime) {
			LocalNotifications.Schedule( text, fireTime );
		}
	}
}
