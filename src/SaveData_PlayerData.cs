using System.Collections.Generic;

/// <summary>
/// The player's own state, saved in one file: currencies, the most recent level, the prompts
/// already shown, the shop's permanent cost increments, the daily quest, the daily pass, the live
/// events and the victory chests. SaveLoad fills it from the game and hands it back on load.
/// </summary>
public class SaveData_PlayerData
{
    const string k_saveFileName = "_PlayerData";

    public static string SaveFileName { get { return k_saveFileName + ".txt"; } }

    // Raise when fields are added, and have Read accept every older value.
    public const int Format = 1;

    public Dictionary<CurrencyID, int> m_currencyAmounts = new Dictionary<CurrencyID, int>();
    public TimeStamp m_nextEnergyTime;
    public string m_mostRecentLevelID = string.Empty;
    public bool m_notificationPromptShown_1;
    public bool m_notificationPromptShown_2;
    public SaveData_PermaCostIncs m_permaCostIncs = new SaveData_PermaCostIncs();

    // Null when there is none.
    public SaveData_DailyQuest m_dailyQuestData;
    public SaveData_DailyPass m_dailyPassData;

    public List<SaveData_Event> eventsData = new List<SaveData_Event>();
    public List<SaveData_VictoryChest> victoryChestsInventory = new List<SaveData_VictoryChest>();

    public SaveData_PlayerData()
    {
    }

    public SaveData_PlayerData( ES2Reader r )
    {
        Read( r );
    }

    /// <summary>
    /// Counts come before their entries, and a part that may be missing comes after a flag.
    /// </summary>
    public void Write( ES2Writer w )
    {
        w.Write( Format );

        w.Write( m_currencyAmounts.Count );
        foreach( var amount in m_currencyAmounts )
        {
            w.Write( amount.Key );
            w.Write( amount.Value );
        }
        // 0 stands for no energy timer.
        w.Write( m_nextEnergyTime == null ? 0L : (long)m_nextEnergyTime.m_timestamp );

        w.Write( m_mostRecentLevelID );
        w.Write( m_notificationPromptShown_1 );
        w.Write( m_notificationPromptShown_2 );
        m_permaCostIncs.Write( w );

        w.Write( m_dailyQuestData != null );
        if( m_dailyQuestData != null ) { m_dailyQuestData.Write( w ); }
        w.Write( m_dailyPassData != null );
        if( m_dailyPassData != null ) { m_dailyPassData.Write( w ); }

        w.Write( eventsData.Count );
        foreach( SaveData_Event eventData in eventsData ) { eventData.Write( w ); }
        w.Write( victoryChestsInventory.Count );
        foreach( SaveData_VictoryChest chest in victoryChestsInventory ) { chest.Write( w ); }
    }

    public void Read( ES2Reader r )
    {
        int format = r.Read<int>();
        if( format < 1 )
        {
            GuiManager.ErrorMessage( "Unsupported save format (" + format + ") when loading: " + this );
            return;
        }

        int numCurrencies = r.Read<int>();
        for( int i = 0; i < numCurrencies; i++ ) { m_currencyAmounts[r.Read<CurrencyID>()] = r.Read<int>(); }
        long nextEnergyTime = r.Read<long>();
        m_nextEnergyTime = nextEnergyTime == 0 ? null : new TimeStamp( (ulong)nextEnergyTime );

        m_mostRecentLevelID = r.Read<string>();
        m_notificationPromptShown_1 = r.Read<bool>();
        m_notificationPromptShown_2 = r.Read<bool>();
        m_permaCostIncs = new SaveData_PermaCostIncs( r );

        m_dailyQuestData = r.Read<bool>() ? new SaveData_DailyQuest( r ) : null;
        m_dailyPassData = r.Read<bool>() ? new SaveData_DailyPass( r ) : null;

        int numEvents = r.Read<int>();
        for( int i = 0; i < numEvents; i++ ) { eventsData.Add( new SaveData_Event( r ) ); }
        int numChests = r.Read<int>();
        for( int i = 0; i < numChests; i++ ) { victoryChestsInventory.Add( new SaveData_VictoryChest( r ) ); }
    }
}
