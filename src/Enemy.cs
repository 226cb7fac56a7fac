using System.Collections.Generic;

/// <summary>
/// An enemy on the board. Once spawned it takes the free cell nearest where it appeared; a tap
/// kills it.
/// </summary>
public class Enemy : DrawnObject
{
    /// <summary>
    /// The enemies in the level.
    /// </summary>
    public static List<Enemy> Enemies = new List<Enemy>();

    protected override void Init( MatchObjectDefinition def, bool isIcon )
    {
        base.Init( def, isIcon );
        if( !isIcon ) { Enemies.Add( this ); }
    }

    public void SpawnInit()
    {
        MetaCell cell = Singleton<Board>.Instance.GetFreeMetaCellNear( DrawnCenter );
        if( cell != null ) { SwoopToMetaCell( cell, null ); }
    }

    public override void TapAction()
    {
        TrySetToSetToDying( DeathReasonID.Killed );
    }

    public override void DestroyDrawnObject( DeathReasonID reason = DeathReasonID.Destroyed )
    {
        Enemies.Remove( this );
        base.DestroyDrawnObject( reason );
    }

    public static void Enemy_SceneChangeCleanup()
    {
        Enemies.Clear();
    }
}
