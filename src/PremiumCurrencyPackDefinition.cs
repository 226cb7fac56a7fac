using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The things sold for real money: gem packs, the daily-pass subscription, the starter pack,
/// timed bundles, premium land and the live event's timed offer. Read from the sheet the first
/// time any is asked for.
/// </summary>
public class PremiumCurrencyPackDefinition
{
    const string k_DataResourceFileName = "_Data_Premium Packs";
    const string k_TabName              = "Premium Packs";

    const string k_bundleStarterPack     = "starter_pack_bundle";
    const string k_bundlePremiumLand     = "premium_land";
    const string k_bundlePremiumLand2    = "premium_land_2";
    const string k_bundleTimedEventOffer = "timed_event_offer";

    public string ProductID;
    public string BundleID;
    public string LocalizedProductName;
    /// <summary>The price as the store shows it; the sheet's price until the store says.</summary>
    public string LocalizedCost;
    public int    NumberOfGems;
    public bool   IsCurrencyPack;
    public bool   IsSubscription;
    public int    SubscriptionDays;
    public bool   LimitToOne;
    public string SizzleTextLocKey;
    string        m_iconPrefabName;

    public GameObject IconPrefab { get { return PrefabDB.GetPrefab( m_iconPrefabName ); } }

    static List<PremiumCurrencyPackDefinition> s_definitions;
    static UberDictionary<string, PremiumCurrencyPackDefinition> s_definitionMap;

    /// <summary>
    /// Every pack in sheet order.
    /// </summary>
    public static List<PremiumCurrencyPackDefinition> Definitions {
        get { LoadIfNeeded(); return s_definitions; }
    }

    /// <summary>
    /// Every pack by its store product ID.
    /// </summary>
    public static UberDictionary<string, PremiumCurrencyPackDefinition> DefinitionMap {
        get { LoadIfNeeded(); return s_definitionMap; }
    }

    public PremiumCurrencyPackDefinition( ExcelRow row )
    {
        ProductID            = row["Product ID"];
        BundleID             = row["Bundle ID"];
        LocalizedProductName = row["Product Name"];
        LocalizedCost        = row["Price"];
        NumberOfGems         = row["Gems"];
        IsCurrencyPack       = row["Currency Pack"];
        IsSubscription       = row["Subscription"];
        SubscriptionDays     = row["Subscription Days"];
        LimitToOne           = row["Limit To One"];
        SizzleTextLocKey     = row["Sizzle Loc Key"];
        m_iconPrefabName     = row["Icon"];
    }

    static void LoadIfNeeded()
    {
        if( s_definitions != null ) { return; }

        s_definitions = new List<PremiumCurrencyPackDefinition>();
        s_definitionMap = new UberDictionary<string, PremiumCurrencyPackDefinition>( "DefinitionMap", "PremiumCurrencyPackDefinition.cs" );

        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
        foreach( ExcelRow row in db.Rows ) {
            if( !row["Product ID"].HasValue ) { continue; }
            PremiumCurrencyPackDefinition def = new PremiumCurrencyPackDefinition( row );
            s_definitions.Add( def );
            s_definitionMap.Add( def.ProductID, def );
        }
    }

    /// <summary>
    /// The pack sold under a bundle ID; an ID with no pack is reported and gives null.
    /// </summary>
    static PremiumCurrencyPackDefinition GetByBundleID( string bundleID )
    {
        foreach( PremiumCurrencyPackDefinition def in Definitions ) {
            if( def.BundleID == bundleID ) { return def; }
        }
        GuiManager.ErrorMessage( "No premium pack has the bundle ID [" + bundleID + "]." );
        return null;
    }

    public static PremiumCurrencyPackDefinition GetStarterPackDefinition()                   { return GetByBundleID( k_bundleStarterPack ); }
    public static PremiumCurrencyPackDefinition GetTimedBundleChestDefinition( string bundleID ) { return GetByBundleID( bundleID ); }
    public static PremiumCurrencyPackDefinition GetPremiumLandDefinition()                   { return GetByBundleID( k_bundlePremiumLand ); }
    public static PremiumCurrencyPackDefinition GetPremiumLand2Definition()                  { return GetByBundleID( k_bundlePremiumLand2 ); }
    public static PremiumCurrencyPackDefinition GetTimedEventOffer()                         { return GetByBundleID( k_bundleTimedEventOffer ); }
}
