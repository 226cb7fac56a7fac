using System;

/// <summary>
/// A moment as whole seconds since 1970 (UTC). A new TimeStamp is now; cast to ulong for the
/// seconds.
/// </summary>
public class TimeStamp
{
    static readonly DateTime k_epoch = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc );

    public ulong m_timestamp;

    public TimeStamp()
    {
        m_timestamp = (ulong)( DateTime.UtcNow - k_epoch ).TotalSeconds;
    }

    public TimeStamp( ulong timestamp )
    {
        m_timestamp = timestamp;
    }

    public static TimeStamp Current { get { return new TimeStamp(); } }

    /// <summary>
    /// Now plus the given seconds.
    /// </summary>
    public static TimeStamp SecondsFromNow( float seconds )
    {
        return new TimeStamp( (ulong)new TimeStamp() + (ulong)Math.Max( 0f, seconds ) );
    }

    /// <summary>
    /// Seconds until this moment; 0 once it has passed.
    /// </summary>
    public int SecondsLeft
    {
        get {
            ulong now = (ulong)new TimeStamp();
            return m_timestamp > now ? (int)( m_timestamp - now ) : 0;
        }
    }

    public static explicit operator ulong( TimeStamp stamp )
    {
        return stamp.m_timestamp;
    }
}
