/*
 * Holds string constants: a local database key for the live app version, an editor name and
 * version, and app store links.
 */
namespace BrataRen.MergeDragons.BrataRen.Game.Version 
{
	public class GGAppVersionConsts{

		// Local Data
		public const string LOCAL_DB_LIVE_APP_VERSION = "liveAppVersion";

		// Editor
		public const string EDITOR 					= "Editor";
		public const string EDITOR_VERSION 			= "1.11.0";
		
		// Store URL
		public const string GOOGLE_PLAY_LINK 		= "market://details?id=YOUR_ANDROID_PACKAGE_ID";
		public const string APPLE_STORE_LINK 		= "itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID";
	}
}
