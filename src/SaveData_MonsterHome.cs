using System.Collections.Generic;

/// <summary>
/// A dragon home: the dragons asleep in it, in the order they sleep, the rested dragons still in
/// it, and when the first sleeper wakes.
/// </summary>
public class SaveData_MonsterHome
{
    public const int Format = 1;

    public List<ulong> m_sleeperGuids = new List<ulong>();
    public List<ulong> m_relaxerGuids = new List<ulong>();
    public bool        m_existsSleepAppt;
    public TimeStamp   m_sleepTimeAppointment;

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        WriteGuids( w, m_sleeperGuids );
        WriteGuids( w, m_relaxerGuids );
        w.Write( m_existsSleepAppt );
        if( m_existsSleepAppt ) { w.Write( (long)m_sleepTimeAppointment.m_timestamp ); }
    }

    public void Read( ES2Reader r )
    {
        int format = r.Read<int>();
        if( format >= 1 ) {
            m_sleeperGuids = ReadGuids( r );
            m_relaxerGuids = ReadGuids( r );
            m_existsSleepAppt = r.Read<bool>();
            m_sleepTimeAppointment = m_existsSleepAppt ? new TimeStamp( (ulong)r.Read<long>() ) : null;
        }
    }

    // ES2 writes signed numbers, so GUIDs go through long.
    static void WriteGuids( ES2Writer w, List<ulong> guids )
    {
        w.Write( guids.Count );
        foreach( ulong guid in guids ) { w.Write( (long)guid ); }
    }

    static List<ulong> ReadGuids( ES2Reader r )
    {
        List<ulong> guids = new List<ulong>();
        int count = r.Read<int>();
        for( int i = 0; i < count; i++ ) { guids.Add( (ulong)r.Read<long>() ); }
        return guids;
    }
}
