/// <summary>
/// A countdown in seconds that its owner runs down from its own Update, so it stops while the
/// owner is not updated.
/// </summary>
public class Timer
{
    float m_secondsLeft;

    public Timer( float seconds )
    {
        Set( seconds );
    }

    public void Set( float seconds )
    {
        m_secondsLeft = seconds;
    }

    /// <summary>
    /// True while time is left.
    /// </summary>
    public bool Going { get { return m_secondsLeft > 0f; } }

    public void Update( float deltaTime )
    {
        m_secondsLeft -= deltaTime;
    }

    /// <summary>
    /// "4:05" for 245 seconds, "1:00:00" for an hour; hours show only when there are any, unless
    /// alwaysShowHours. Parts of a second are dropped.
    /// </summary>
    public static string GetDisplayString( float seconds, bool alwaysShowHours = false )
    {
        int total = UnityEngine.Mathf.Max( 0, (int)seconds );
        int hours = total / 3600;
        int minutes = ( total / 60 ) % 60;
        if( hours > 0 || alwaysShowHours ) {
            return hours + ":" + minutes.ToString( "00" ) + ":" + ( total % 60 ).ToString( "00" );
        }
        return minutes + ":" + ( total % 60 ).ToString( "00" );
    }
}
