using System;

/// <summary>
/// The daily gem pass the player subscribed to; Instance is null while none runs. Its state is the
/// save data it is made from.
/// </summary>
public class DailyPass
{
    public static DailyPass Instance;

    public SaveData_DailyPass Data;

    public DailyPass(SaveData_DailyPass data)
    {
        Data = data;
    }

    /// <summary>
    /// Starts the pass a subscription pack sells: the pack's gems each day for its days.
    /// </summary>
    public static void Begin(PremiumCurrencyPackDefinition packDef)
    {
        SaveData_DailyPass data = new SaveData_DailyPass();
        data.GemsPerDay = packDef.NumberOfGems;
        data.TotalDaysStartedWith = packDef.SubscriptionDays;
        data.DaysLeftToCollect = packDef.SubscriptionDays;
        data.CreationTime = DateTime.Now;
        data.LastUpdatedTime = DateTime.Now;
        Instance = new DailyPass(data);
    }
}
