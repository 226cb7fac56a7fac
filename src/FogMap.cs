using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Context;

/// <summary>
/// The fog areas of the board, each registered by its component while it covers land.
/// </summary>
public class FogMap
{
    public const string k_premiumLandID  = "premium_land";
    public const string k_premiumLandID2 = "premium_land_2";

    const string k_DataResourceFileName = "_Data_FogAreas";
    const string k_TabName              = "FogAreas";

    public List<Component_FogArea> FogAreas = new List<Component_FogArea>();

    /// <summary>
    /// Every fog area's goal, lifted or not: they move on and are saved as the star goals are.
    /// </summary>
    public List<Goal> FogGoals = new List<Goal>();

    /// <summary>
    /// Lays the level's fog over the board as its scene held it, one area a row of the fog sheet:
    /// the cells it covers, the premium land it is sold as, if any, and the goal that lifts it.
    /// </summary>
    public void CreateFogAreas( string levelID )
    {
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
        FogGoals.Clear();
        int index = 0;
        foreach( ExcelRow row in db.Rows ) {
            if( (string)row["Level ID"] != levelID ) { continue; }

            GameObject fog = new GameObject( "FogArea_" + index );
            fog.transform.SetParent( Singleton<Board>.Instance.transform, false );
            Component_FogArea area = fog.AddComponent<Component_FogArea>();
            area.m_x = row["X"];
            area.m_y = row["Y"];
            area.m_width = row["Width"];
            area.m_height = row["Height"];
            area.m_premiumLandId = row["Premium Land"];
            // Not one of the HUD's star goals, so it has no goal button.
            area.m_fogGoal = new Goal( row, levelID + "_Fog_" + index, -1 );
            FogGoals.Add( area.m_fogGoal );
            index++;
        }
    }

    /// <summary>
    /// Whether a premium land is sold: the first while the "sttg/premiumlandenabled" setting is
    /// on, the second while "sttg/premiumland2state" is above 0. A setting missing from
    /// "mdsettingsctx" reads as off; land not sold is plain fog.
    /// </summary>
    public static bool IsPremiumLandOffered( string premiumLandID )
    {
        if( premiumLandID == k_premiumLandID ) {
            return BrataRen.MergeDragons.MergeDragonsAppConfig.Flag( "sttg/premiumlandenabled" );
        }
        object state = Context.GetInstance().GetData( "mdsettingsctx", "sttg/premiumland2state" );
        return premiumLandID == k_premiumLandID2 && state is int && (int)state > 0;
    }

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
