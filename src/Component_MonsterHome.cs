using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A dragon home. Dragons sent in sleep one after another, each for the home's Float Register 2
/// minutes; a dragon that has slept rests in the home until the home is tapped, which lets the
/// rested dragons out. Sleep goes on in real time, also while the game is not running.
/// </summary>
public class Component_MonsterHome : MonoBehaviour
{
    public static List<Component_MonsterHome> Homes = new List<Component_MonsterHome>();

    List<ulong> m_sleeperGuids = new List<ulong>();
    List<ulong> m_relaxerGuids = new List<ulong>();
    TimeStamp   m_sleepTimeAppointment;

    DrawnObject Owner { get { return GetComponent<DrawnObject>(); } }

    float SecondsPerSleeper { get { return Owner.Definition.FloatRegister2 * 60f; } }

    void Awake()
    {
        Homes.Add( this );
    }

    void OnDestroy()
    {
        Homes.Remove( this );
    }

    void Update()
    {
        WakeDueSleepers();
    }

    /// <summary>
    /// The first home on the board, or null when there is none.
    /// </summary>
    public static Component_MonsterHome FindHome()
    {
        return Homes.Find( home => home.Owner != null && !home.Owner.IsIcon && home.Owner.Definition != null );
    }

    /// <summary>
    /// Back from the background: sleepers whose time came meanwhile wake at once.
    /// </summary>
    public static void Application_UnSuspended()
    {
        foreach( Component_MonsterHome home in Homes.ToArray() ) { home.WakeDueSleepers(); }
    }

    /// <summary>
    /// Puts the level's dragons that a loaded home holds back into it.
    /// </summary>
    public static void RestoreOccupantsOfAllHomes()
    {
        foreach( Component_MonsterHome home in Homes.ToArray() ) {
            List<ulong> occupants = new List<ulong>( home.m_sleeperGuids );
            occupants.AddRange( home.m_relaxerGuids );
            foreach( ulong guid in occupants ) {
                Monster monster = Monster.FindByGUID( guid );
                if( monster != null && !monster.InHome ) { monster.EnterHome( home ); }
            }
        }
    }

    public void AddSleeper( Monster monster )
    {
        monster.EnterHome( this );
        m_sleeperGuids.Add( monster.GUID );
        if( m_sleepTimeAppointment == null ) { m_sleepTimeAppointment = TimeStamp.SecondsFromNow( SecondsPerSleeper ); }
    }

    void WakeDueSleepers()
    {
        while( m_sleepTimeAppointment != null && m_sleepTimeAppointment.SecondsLeft <= 0 && m_sleeperGuids.Count > 0 ) {
            m_relaxerGuids.Add( m_sleeperGuids[0] );
            m_sleeperGuids.RemoveAt( 0 );
            // The next sleeper started when the last one woke, not when this check ran.
            m_sleepTimeAppointment = m_sleeperGuids.Count > 0 ? new TimeStamp( (ulong)m_sleepTimeAppointment + (ulong)SecondsPerSleeper ) : null;
        }
    }

    /// <summary>
    /// Lets the rested dragons out.
    /// </summary>
    public void EjectRested()
    {
        foreach( ulong guid in m_relaxerGuids.ToArray() ) {
            Monster monster = Monster.FindByGUID( guid );
            if( monster != null ) { Eject( monster ); }
        }
    }

    public void Eject( Monster monster )
    {
        RemoveOccupant( monster.GUID );
        monster.LeaveHome( transform.position );
    }

    /// <summary>
    /// Forgets a dragon. When the one asleep now leaves, the next one starts sleeping.
    /// </summary>
    public void RemoveOccupant( ulong guid )
    {
        bool wasSleepingNow = m_sleeperGuids.IndexOf( guid ) == 0;
        m_sleeperGuids.Remove( guid );
        m_relaxerGuids.Remove( guid );
        if( wasSleepingNow ) {
            m_sleepTimeAppointment = m_sleeperGuids.Count > 0 ? TimeStamp.SecondsFromNow( SecondsPerSleeper ) : null;
        }
    }

    public SaveData_MonsterHome GetSaveDataObject()
    {
        SaveData_MonsterHome data = new SaveData_MonsterHome();
        data.m_sleeperGuids = new List<ulong>( m_sleeperGuids );
        data.m_relaxerGuids = new List<ulong>( m_relaxerGuids );
        data.m_existsSleepAppt = m_sleepTimeAppointment != null;
        data.m_sleepTimeAppointment = m_sleepTimeAppointment;
        return data;
    }

    public void InitFromSaveData( SaveData_MonsterHome data )
    {
        m_sleeperGuids = new List<ulong>( data.m_sleeperGuids );
        m_relaxerGuids = new List<ulong>( data.m_relaxerGuids );
        m_sleepTimeAppointment = data.m_existsSleepAppt ? data.m_sleepTimeAppointment : null;
    }
}
