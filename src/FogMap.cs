using System.Collections.Generic;

/// <summary>
/// The fog areas of the board, each registered by its component while it covers land.
/// </summary>
public class FogMap
{
    public const string k_premiumLandID  = "premium_land";
    public const string k_premiumLandID2 = "premium_land_2";

    public List<Component_FogArea> FogAreas = new List<Component_FogArea>();

    /// <summary>
    /// The fog area sold as the first premium land, or null when there is none.
    /// </summary>
    public Component_FogArea GetPremiumFogArea()
    {
        return GetFogAreaWithPremiumID( k_premiumLandID );
    }

    public Component_FogArea GetPremiumFogArea2()
    {
        return GetFogAreaWithPremiumID( k_premiumLandID2 );
    }

    Component_FogArea GetFogAreaWithPremiumID( string premiumLandID )
    {
        return FogAreas.Find( area => area != null && area.m_premiumLandId == premiumLandID );
    }
}
