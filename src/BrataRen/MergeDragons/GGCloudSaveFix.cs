/*
 * Sends a device-mapping event to the GameSparks backend for the current user ID and reduces the
 * reply to one boolean passed to a callback. The reply is read from the event's script data as a
 * nested "result" object whose status and type fields choose the outcome. A flag in PlayerPrefs is
 * written and saved at once when mapping succeeded or was reported as not required. When the
 * backend says data was synced, an analytics migration event is also sent with the Android device
 * ID and the current Facebook access token.
 */
using System;
using UnityEngine;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using BrataRen;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameAnalytics;
using BrataRen.Framework.Services.GameAnalytics.EventGrabber;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons
{
	public static class GGCloudSaveFix
	{
		#region Constants
		// Save key to determine if we did apply the fix
		private const string KEY_CLOUD_SAVE_FIX_APPLIED      = "cloud_save_fix_applied";

		// Save key to determine if the user id was already mapped on launch
		private const string KEY_SERVOGRAM_ID_MAPPED_ON_LAUNCH  = "servogram_id_was_already_mapped_on_launch";

		// Request types
		private const string REQUEST_FIX_DEVICE_MAPPING = "fixDeviceMappings";

		// Response types
		private const string RESPONSE_TYPE_WARNING_MAPPING_NOT_REQUIRED = "WARNING_MAPPING_NOT_REQUIRED";
		private const string RESPONSE_TYPE_USER_DATA_NOT_FOUND          = "ERROR_USER_DATA_NOT_FOUND";
		/// <summary>
		/// A successful mapping needs both the status field and the type field to equal this exact,
		/// case-sensitive value.
		/// </summary>
		private const string RESPONSE_TYPE_OK                           = "ok";
		#endregion

		#region Private Properties
		private static bool canApplyFix 
		{
			get { return PlayerPrefs.GetInt(KEY_SERVOGRAM_ID_MAPPED_ON_LAUNCH, 0) == 1; }
		}

		private static bool didApplyFix 
		{
			get { return PlayerPrefs.GetInt(KEY_CLOUD_SAVE_FIX_APPLIED, 0) == 1; }
		}
		#endregion

		#region Public Static Methods
		public static void OnLaunch( IDataStore db )
		{
		}

		public static void OnSuccessfullRequest()
		{
		}

		/// <summary>
		/// Validate the specified GameBackendServiceException
		/// </summary>
		/// <param name="ex">Exception</param>
		public static bool ShouldApplyFix( GameBackendServiceException ex )
		{
			return false;
		}

		/// <summary>
		/// Sends the device mapping request and reports whether the device is still active.
		/// </summary>
		/// <param name="callback">Called with true if the device is active or no mapping was required</param>
		public static void ApplyFix( Action<bool> callback )
		{
			LogEventRequest request = new LogEventRequest();
			if( request == null )
			{
				Debug.Log("[CloudSave_DeviceMapping] GS request is null");
				if(callback != null) callback(false);
				return;
			}

			Debug.Log("[CloudSave_DeviceMapping] Sending device mapping request");
			// The user ID is read when the request is built and sent as the "servogramUserID"
			// event attribute.
			string userId = GGServices.GetUserService().GetUserID();
			// Send answers through its callback, so ApplyFix returns before the outcome is known
			// and the caller's callback runs later.
			request.SetEventKey(REQUEST_FIX_DEVICE_MAPPING)
				.SetEventAttribute("servogramUserID", userId)
				.Send((LogEventResponse response) =>
				{
					Debug.Log("[CloudSave_DeviceMapping] Response: " + response.JSONString);

					// A reply that carries errors reports false and leaves the PlayerPrefs flag as
					// it was.
					if( response.HasErrors )
					{
						Debug.Log("[CloudSave_DeviceMapping] Response has errors: " + response.JSONString);
						if(callback != null) callback(false);
						return;
					}

					try
					{
						// Each lookup returns the nested value or null, and a missing level makes
						// the next call throw, which the catch below turns into false.
						GSData result = response.ScriptData.GetGSData("result");
						string status = result.GetString("status");
						string type = result.GetString("type");

						if( status.Equals(RESPONSE_TYPE_OK) )
						{
							if( type.Equals(RESPONSE_TYPE_OK) )
							{
								GSData data = result.GetGSData("data");
								bool? dataSynced = data.GetBoolean("dataSynced");
								bool? isActive = data.GetBoolean("isActive");
								// Both booleans must be present; if either is missing, control
								// falls through to the "Error with response" path and reports
								// false.
								if( dataSynced.HasValue && isActive.HasValue )
								{
									Debug.Log("[CloudSave_DeviceMapping] Successfully mapped devices");
									// The flag is saved before the Android and analytics calls, so
									// it stays set even if one of them throws and the catch
									// reports false.
									SetDidApplyFix(true);
									if( dataSynced.Value )
									{
										AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
										AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
										AndroidJavaClass utilities = new AndroidJavaClass("com.brataren.utilitylibrary.Utilities");
										string androidId = utilities.CallStatic<string>("GetAndroidID", activity);
										string accessToken = GGServices.GetFacebookAdapter().GetCurrentAccessToken();
										// A null token is sent as an empty string.
										if( accessToken == null )
										{
											accessToken = string.Empty;
										}
										GGAnalyticsHelper.SendCloudMigrateEvent(androidId, accessToken);
									}
									// The caller gets isActive, not dataSynced: for example,
									// dataSynced true with isActive false sends the migration
									// event and still calls back with false.
									if(callback != null) callback(isActive.Value);
									return;
								}
							}
							else if( type.Equals(RESPONSE_TYPE_WARNING_MAPPING_NOT_REQUIRED) )
							{
								Debug.Log("[CloudSave_DeviceMapping] Mapping is not required");
								// This reply counts as success: the flag is saved and true is
								// reported.
								SetDidApplyFix(true);
								if(callback != null) callback(true);
								return;
							}
						}

						// Every other status and type pair, including an ok status with an unknown
						// type, ends here with false.
						Debug.Log("[CloudSave_DeviceMapping] Error with response");
						if(callback != null) callback(false);
					}
					catch( Exception ex )
					{
						Debug.LogError("[CloudSave_DeviceMapping] Exception while parsing response: " + ex);
						if(callback != null) callback(false);
					}
				});
		}
		#endregion

		#region Private Static Methods
		private static void SetCanApplyFix( bool val )
		{
			PlayerPrefs.SetInt(KEY_SERVOGRAM_ID_MAPPED_ON_LAUNCH, val ? 1 : 0);
			PlayerPrefs.Save();
		}

		private static void SetDidApplyFix( bool val )
		{
			// The value is stored as 1 or 0, and PlayerPrefs.Save writes it out immediately so it
			// survives an app restart.
			PlayerPrefs.SetInt(KEY_CLOUD_SAVE_FIX_APPLIED, val ? 1 : 0);
			PlayerPrefs.Save();
		}

		private static bool IsUserDataNotFoundException( GameBackendServiceException ex )
		{
			if( string.IsNullOrEmpty(ex.rawAsJSON) ) return false;

			GGBackEndSyncResponse response = GGCloudSaveUtilities.Deserialize<GGBackEndSyncResponse>( ex.rawAsJSON );

			if( response == null ) return false;

			bool hasValidResult = response.result != null && string.IsNullOrEmpty(response.result.type) == false;

			if( hasValidResult == false ) return false;

			return response.result.type.Equals(RESPONSE_TYPE_USER_DATA_NOT_FOUND);
		}
		#endregion
	}
}
