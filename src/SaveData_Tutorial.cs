using System.Collections.Generic;

/// <summary>
/// The on-disk layout is the format int, then the tip count, then each guid. Read must consume
/// fields in the same order Write emits them.
/// </summary>
public class SaveData_Tutorial
{
	private static string SaveFileNameStart = "Tutorial";
	
	// File format version, make sure we are backwards compatable with this
	public const int Format = 1;
	
	// Data
	public List<string> m_tipsShownBefore; // Tip guids
	
	// used by game
	public static bool LevelSaveFileExists( string levelID )
	{ return ES2.Exists( SaveFileName ); }

	#region Accessors
	
	public static string SaveFileName
	{ get{ return SaveFileNameStart + ".txt"; } }
	public static string TempSaveFileName
	{ get{ return SaveFileNameStart + "_TEMP.txt"; } }
	public static string BackupSaveFileName
	{ get{ return SaveFileNameStart + "_BACKUP.txt"; } }
	
	#endregion
	
	public SaveData_Tutorial() { }
	public SaveData_Tutorial( ES2Reader r ) { Read( r ); }
	
	// Write
	public void Write( ES2Writer w )
	{
		w.Write( Format );
		// The list must be non-null before Write is called.
		w.Write( m_tipsShownBefore.Count );
		foreach( string tipGuid in m_tipsShownBefore )
			w.Write( tipGuid );
	} // end Write()
	
	// Read
	public void Read( ES2Reader r )
	{
		int format = r.Read<int>();
		// Any format of 1 or higher is read with the current layout. Lower values leave
		// m_tipsShownBefore unassigned and show an error.
		if( format >= 1 )
		{
			// Book keeping
			int numTipsShown = r.Read<int>();
			m_tipsShownBefore = new List<string>();
			for( int i=0; i<numTipsShown; ++i )
			{ m_tipsShownBefore.Add( r.Read<string>() ); }
		}
		else
		{ GuiManager.ErrorMessage( "Unsupported save format (" + format + ") when loading: " + this ); }
	} // end Read()
	
} // end SaveData_Tutorial
