/// <summary>
/// One terrain tileset: the sprite for each kind of tile.
/// </summary>
public class Tileset
{
    public string Name;
    public UberDictionary<string, string> TileSprites;

    public Tileset( string name )
    {
        Name = name;
        TileSprites = new UberDictionary<string, string>( "TileSprites (" + name + ")", "TilesetManager.cs" );
    }
}

/// <summary>
/// Terrain tilesets by name, each read from the tilesets sheet the first time it is asked for.
/// </summary>
public class TilesetManager
{
    const string k_DataResourceFileName = "_Data_Tilesets";
    const string k_TabName              = "Tilesets";

    static TilesetManager s_instance;
    public static TilesetManager Instance
    {
        get {
            if( s_instance == null ) { s_instance = new TilesetManager(); }
            return s_instance;
        }
    }

    UberDictionary<string, Tileset> m_tilesets = new UberDictionary<string, Tileset>( "m_tilesets", "TilesetManager.cs" );

    /// <summary>
    /// A name with no rows in the sheet is reported and gives an empty tileset.
    /// </summary>
    public Tileset GetTileset( string name )
    {
        if( m_tilesets.ContainsKey( name ) ) { return m_tilesets[name]; }

        Tileset tileset = new Tileset( name );
        ExcelTextDatabase db = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
        foreach( ExcelRow row in db.Rows ) {
            if( (string)row["Tileset"] == name ) { tileset.TileSprites.Add( row["Tile"], row["Sprite"] ); }
        }
        if( tileset.TileSprites.Count == 0 ) {
            GuiManager.ErrorMessage( "No tiles for tileset [" + name + "] in " + k_DataResourceFileName );
        }

        m_tilesets.Add( name, tileset );
        return tileset;
    }
}
