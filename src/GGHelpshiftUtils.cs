using System;
using System.Collections.Generic;
using UnityEngine;

using BrataRen.MergeDragons;
using BrataRen.Framework.Services.SocialNetwork.Facebook;

/// <summary>
/// Util class to make helpshift calls
/// </summary>
public static class GGHelpshiftUtils
{

	/// <summary>
	/// pops up the helpshift dialog from anywhere in the game
	/// </summary>
	public static void ShowHelpshift() {
		// build new dictionary of optional params
		Dictionary<string, object> configMap = new Dictionary<string, object>();

		// add metadata map (includes relevant user data)
		configMap.Add( "hs-custom-metadata", GetMetadataMap() );

		// configure helpshift to enable/disable contact us based on if the user has spent 
		bool hasEverSpent = InnerMetrics.GemsPurchased > 0 || InnerMetrics.NumPurchasesMade > 0;
		// The contact-us option appears only for players with any purchased gems or purchases;
		// everyone else gets FAQs only.
		configMap.Add( "enableContactUs", hasEverSpent ? "always" : "never" );

		Helpshift.HelpshiftSdk.getInstance().showFAQs( configMap );
	}
	
	/// <summary>
	/// Gets all the metadata this game collects for a user (helpshift path)
	/// </summary>
	/// <returns>A full dictionary with all relevent helpshift data</returns>
	public static Dictionary<string, object> GetMetadataMap() {
		// Stays empty when the player is not logged in to Facebook or GetMe returns null, so the
		// key is always present.
		string facebookId = string.Empty;
		IFacebook fb = BrataRen.MergeDragons.GGServices.GetFacebookAdapter();
		if( fb.IsLoggedIn() ) {
			FBUser facebookUser = fb.GetMe();
			if( facebookUser != null ) {
				facebookId = facebookUser.Id;
			}
		}

		// build metadata for HS
		Dictionary<string, object> cMap = new Dictionary<string, object>();
		// iap stuff
		cMap.Add( "iap_spent_amount_dollars", BrataRen.MergeDragons.InnerMetrics.DollarsSpent );
		cMap.Add( "iap_num_purchase_made", BrataRen.MergeDragons.InnerMetrics.NumPurchasesMade );

		// check for null first
		if( BrataRen.MergeDragons.InnerMetrics.MostRecentSpend != null ) {
			// Both TimeStamps are used as seconds, and the difference is converted to fractional
			// days. Example: 172800 s gives 2.0. With no recorded spend the key is left out, not
			// zero.
			cMap.Add( "iap_most_recent_purchase", TimeSpan.FromSeconds( ( ulong ) new TimeStamp() - ( ulong ) BrataRen.MergeDragons.InnerMetrics.MostRecentSpend ).TotalDays );
		}
		cMap.Add( "iap_verification_failed", BrataRen.MergeDragons.InnerMetrics.HasEverFailedIapVerification );
		cMap.Add( "gems_spent", BrataRen.MergeDragons.InnerMetrics.GemsSpent );
		cMap.Add( "gems_purchased", BrataRen.MergeDragons.InnerMetrics.GemsPurchased );
		cMap.Add( "gems_amount", Currencies.GetCurrencyAmount( CurrencyID.Premium ) );

		// engagement
		if( BrataRen.MergeDragons.InnerMetrics.FirstSession != null ) {
			// This is elapsed days since the first session (for example 3.5), not a count of days
			// with play. It is omitted when there is no first session.
			cMap.Add( "engage_days_played", TimeSpan.FromSeconds( ( ulong ) new TimeStamp() - ( ulong ) BrataRen.MergeDragons.InnerMetrics.FirstSession ).TotalDays );
		}
		cMap.Add( "engage_dragon_power", LevelDataManager.GetTotalDragonPowerInAllCamps() );
		cMap.Add( "engage_total_stars", LevelDataManager.TotalStarsEarned );

		// cloud save
		cMap.Add( "cloud_save_active", Game.Instance.CloudSave.isCloudSyncActive );

		// ids
		cMap.Add( "facebook_id", facebookId );
		cMap.Add( "servogram_id", BrataRen.MergeDragons.GGServices.GetUserService().GetUserID() );

		// other prefs
		cMap.Add( "app_version", AppSettings.version );

		// The caller places this map under "hs-custom-metadata".
		return cMap;

	}
}
