using UnityEngine;

/// <summary>
/// Helpers for board objects: material swaps and drops into cells.
/// </summary>
public static partial class Globals
{
    /// <summary>
    /// Puts the material on every renderer under root, in the slot setType names, and gives back
    /// what the first renderer had in the slot returnType names (null when there is no renderer).
    /// </summary>
    public static Material SetMaterialOnAll( GameObject root, Material material, MaterialTypeID setType = MaterialTypeID.Material, MaterialTypeID returnType = MaterialTypeID.Material )
    {
        Material original = null;
        foreach( Renderer renderer in root.GetComponentsInChildren<Renderer>( true ) ) {
            if( original == null ) { original = returnType == MaterialTypeID.SharedMaterial ? renderer.sharedMaterial : renderer.material; }
            if( setType == MaterialTypeID.SharedMaterial ) { renderer.sharedMaterial = material; }
            else                                           { renderer.material = material; }
        }
        return original;
    }

    /// <summary>
    /// Drops a board object from a point into a meta cell.
    /// </summary>
    public static void SwoopDropToMetaCell( DrawnObject drawn, MetaCell cell, Vector2 from )
    {
        drawn.SetRootPosition( from );
        drawn.SwoopToMetaCell( cell, null );
    }

    /// <summary>
    /// Drops a board object into the free meta cell nearest it; it stays where it is when none is
    /// free.
    /// </summary>
    public static void SwoopDropToFreeMetaCell( DrawnObject drawn )
    {
        MetaCell cell = Singleton<Board>.Instance.GetFreeMetaCellNear( drawn.DrawnCenter );
        if( cell != null ) { drawn.SwoopToMetaCell( cell, null ); }
    }
}
