using UnityEngine;
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// How much of each currency the player holds and how much each can hold.
/// </summary>
public class Currencies
{
    /// <summary>
    /// One energy comes back every this many seconds, unless the chalice test data says otherwise.
    /// </summary>
    public const int k_energyEveryNSeconds = 120;

    public static Color Color_CurrencyText             = new Color( 1f, 1f, 1f );
    public static Color Color_CurrencyTextUnaffordable = new Color( 1f, 0.3f, 0.3f );

    public static Dictionary<CurrencyID, int> CurrencyAmounts = new Dictionary<CurrencyID, int>();
    public static Dictionary<CurrencyID, int> CurrencyCaps    = new Dictionary<CurrencyID, int>();

    /// <summary>
    /// When the next energy comes back; null while the chalice is full.
    /// </summary>
    public static TimeStamp s_nextEnergyTime;

    /// <summary>
    /// Gems a refill costs for each missing energy.
    /// </summary>
    const int k_gemsPerEnergyRefill = 2;

    /// <summary>
    /// Each currency's icon, named "<Currency>_1_Root".
    /// </summary>
    public static Dictionary<CurrencyID, GameObject> CurrencyIconPrefabs
    {
        get {
            Dictionary<CurrencyID, GameObject> icons = new Dictionary<CurrencyID, GameObject>();
            foreach( CurrencyID currency in Enum.GetValues( typeof( CurrencyID ) ) ) {
                icons[currency] = PrefabDB.GetPrefab( currency + "_1_Root" );
            }
            return icons;
        }
    }

    /// <summary>
    /// Sets the amounts of a new player: caps from the base storage amounts (energy from the
    /// chalice settings), nothing held but the starting energy. A saved game loads over this.
    /// </summary>
    public static void Init()
    {
        foreach( CurrencyID currency in Enum.GetValues( typeof( CurrencyID ) ) ) {
            CurrencyCaps[currency] = Globals.CurrencyBaseStorageAmounts[currency];
            CurrencyAmounts[currency] = 0;
        }
        CurrencyCaps[CurrencyID.Energy] = ChaliceTestManager.GetChaliceCap();
        CurrencyAmounts[CurrencyID.Energy] = ChaliceTestManager.GetChaliceStartingCount();
        s_nextEnergyTime = null;
    }

    public static int GetCurrencyAmount( CurrencyID currency )
    {
        UpdateEnergy();
        return CurrencyAmounts[currency];
    }

    public static bool CanAfford( CurrencyID currency, int amount )
    {
        UpdateEnergy();
        return CurrencyAmounts[currency] >= amount;
    }

    /// <summary>
    /// Adds the energy that came back since the last look, one every refresh period while below
    /// the cap, and sets when the next one comes.
    /// </summary>
    static void UpdateEnergy()
    {
        int seconds = ChaliceTestManager.GetChaliceRefreshDurationInSeconds( k_energyEveryNSeconds );
        while( s_nextEnergyTime != null && s_nextEnergyTime.SecondsLeft == 0 && CurrencyAmounts[CurrencyID.Energy] < CurrencyCaps[CurrencyID.Energy] ) {
            CurrencyAmounts[CurrencyID.Energy]++;
            s_nextEnergyTime = new TimeStamp( s_nextEnergyTime.m_timestamp + (ulong)seconds );
        }
        if( CurrencyAmounts[CurrencyID.Energy] >= CurrencyCaps[CurrencyID.Energy] ) {
            s_nextEnergyTime = null;
        } else if( s_nextEnergyTime == null ) {
            s_nextEnergyTime = TimeStamp.SecondsFromNow( seconds );
        }
    }

    /// <summary>
    /// Takes the amount; more than the player holds is reported and takes nothing. Gems taken
    /// count in the player's metrics.
    /// </summary>
    public static void Charge( CurrencyID currency, int amount )
    {
        if( !CanAfford( currency, amount ) ) {
            GuiManager.ErrorMessage( "Tried to charge " + amount + " " + currency + " but the player has only " + CurrencyAmounts[currency] + "." );
            return;
        }
        CurrencyAmounts[currency] -= amount;
        if( currency == CurrencyID.Premium ) { InnerMetrics.GemsSpent += amount; }
        UpdateEnergy();
    }

    /// <summary>
    /// Charges as above and reports the spend to analytics, with the current level if any.
    /// </summary>
    public static void Charge( CurrencyID currency, int amount, EnumEconSpendType spendType, MatchObjectDefinition item, int quantity = -1 )
    {
        bool affordable = CanAfford( currency, amount );
        Charge( currency, amount );
        if( affordable ) {
            GGAnalyticsHelper.SendEconSpendEvent( currency, spendType, CurrentLevelID(), item, quantity, amount );
        }
    }

    /// <summary>
    /// Adds the amount; a credit may take a currency above its cap.
    /// </summary>
    public static void Credit( CurrencyID currency, int amount )
    {
        CurrencyAmounts[currency] += amount;
        UpdateEnergy();
    }

    /// <summary>
    /// Credits as above and reports where the currency came from to analytics.
    /// </summary>
    public static void Credit( CurrencyID currency, int amount, EnumEconEarnType earnType, string levelID, MatchObjectDefinition item, string productID )
    {
        Credit( currency, amount );
        GGAnalyticsHelper.SendEconEarnEvent( currency, earnType, levelID ?? CurrentLevelID(), item, productID, amount );
    }

    static string CurrentLevelID()
    {
        return ( Game.Instance != null && Game.Instance.CurrentLevel != null ) ? Game.Instance.CurrentLevel.ID : null;
    }

    /// <summary>
    /// Too few gems: the gem store opens.
    /// </summary>
    public static void ShowNotEnoughPremiumCurrency()
    {
        Component_NGUI_PremiumCurrencyMenu.TriggerMenu();
    }

    /// <summary>
    /// Offers to fill the chalice for gems, priced by the energy missing; a full chalice offers
    /// nothing.
    /// </summary>
    public static void ShowRefillEnergyDialog()
    {
        int missing = CurrencyCaps[CurrencyID.Energy] - GetCurrencyAmount( CurrencyID.Energy );
        if( missing <= 0 ) { return; }

        string body = I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Body.Replace( "{NAME}", missing + " " + CurrencyID.Energy );
        GuiManager.ShowModal_PurchaseConfirmation( I2.Loc.ScriptLocalization.Script.Dialog_ConfirmPurchase_Header, body,
            CurrencyID.Premium, missing * k_gemsPerEnergyRefill, true, RefillEnergy, CurrencyID.Energy + "_1_Root" );
    }

    /// <summary>
    /// Energy may have come back while the dialog was open, so the price is worked out again.
    /// </summary>
    static void RefillEnergy()
    {
        int missing = CurrencyCaps[CurrencyID.Energy] - GetCurrencyAmount( CurrencyID.Energy );
        if( missing <= 0 ) { return; }
        if( !CanAfford( CurrencyID.Premium, missing * k_gemsPerEnergyRefill ) ) {
            ShowNotEnoughPremiumCurrency();
            return;
        }
        Charge( CurrencyID.Premium, missing * k_gemsPerEnergyRefill );
        Credit( CurrencyID.Energy, missing );
    }
}
