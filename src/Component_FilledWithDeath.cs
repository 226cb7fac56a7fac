using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows something as dead: its sprites are tinted darker the higher its dead level, until the
/// death is removed and their own colours come back.
/// </summary>
public class Component_FilledWithDeath : MonoBehaviour
{
    public class DeadLevelInfo
    {
        public int   Level;
        public Color Tint;
    }

    /// <summary>
    /// The dead levels from 1 up; the last is the deadest.
    /// </summary>
    public static List<DeadLevelInfo> LowToHighDeadLevels = new List<DeadLevelInfo> {
        new DeadLevelInfo { Level = 1, Tint = new Color( 0.7f, 0.7f, 0.7f ) },
        new DeadLevelInfo { Level = 2, Tint = new Color( 0.5f, 0.45f, 0.5f ) },
        new DeadLevelInfo { Level = 3, Tint = new Color( 0.3f, 0.25f, 0.3f ) },
    };

    public DeadLevelInfo DeadLevel;

    Dictionary<SpriteRenderer, Color> m_originalColors = new Dictionary<SpriteRenderer, Color>();

    /// <summary>
    /// Tints the sprites under target for the dead level, which is kept between 1 and the
    /// highest; includeInactive also tints sprites that are hidden now.
    /// </summary>
    public void InitDeadLevel( int deadLevel, GameObject target, bool includeInactive )
    {
        DeadLevel = LowToHighDeadLevels[Mathf.Clamp( deadLevel, 1, LowToHighDeadLevels.Count ) - 1];
        foreach( SpriteRenderer sprite in target.GetComponentsInChildren<SpriteRenderer>( includeInactive ) ) {
            m_originalColors[sprite] = sprite.color;
            sprite.color = DeadLevel.Tint;
        }
    }

    /// <summary>
    /// Gives the sprites their colours back and removes this component.
    /// </summary>
    public void RemoveAllDeathComponents()
    {
        foreach( KeyValuePair<SpriteRenderer, Color> original in m_originalColors ) {
            if( original.Key != null ) { original.Key.color = original.Value; }
        }
        m_originalColors.Clear();
        Destroy( this );
    }
}
