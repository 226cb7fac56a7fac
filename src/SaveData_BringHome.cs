using System.Collections.Generic;
using System.Linq;
using UnityEngine;


// This class holds the datastructure for the data that needs to be saved to disk

public class SaveData_BringHome
{
	const string k_saveFileName = "_BringHome";

	/// <summary>
	/// The main, temp and backup files share one base name and differ only by suffix.
	/// </summary>
	public static string SaveFileName { get { return k_saveFileName + ".txt"; } }
	public static string TempSaveFileName { get { return k_saveFileName + "_TEMP" + ".txt"; } }
	public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP" + ".txt"; } }

	// Summary: In case the save format is updated (ANY time a new member
	//			is added or the writing/reading order changes)
	//			Increment this number so that we can load old file formats
	//			when Reading and upgrade them to new formats.
	public const int Format = 1;

	public List<SaveData_DrawnObject> m_drawnObjectsData;

	//////////////////////////////////////////////////
	// Init:
	public SaveData_BringHome()
	{

	}
	public SaveData_BringHome( ES2Reader r )
	{
		Read( r );
	}


	//////////////////////////////////////////////////
	// Reading and writing to dsk:
	public void Write( ES2Writer w )
	{
		// Write format type:
		w.Write( Format );

		// The count is written before the entries so that Read knows how many entries follow.
		w.Write( m_drawnObjectsData.Count );
		foreach( var drawnObjData in m_drawnObjectsData ) drawnObjData.Write( w );
	}
	/// <summary>
	/// Must read in the same order as Write: format, then count, then the entries.
	/// </summary>
	public void Read( ES2Reader r )
	{
		var saveFileFormat = r.Read<int>( );
		// A format below 1 leaves m_drawnObjectsData unassigned after the error.
		if( saveFileFormat >= 1 )
		{
			var numDrawnObjects = r.Read<int>( );

			m_drawnObjectsData = new List<SaveData_DrawnObject>( );
			for( int i = 0; i < numDrawnObjects; i++ ) m_drawnObjectsData.Add(  new SaveData_DrawnObject( r ) );
		}
		else GuiManager.ErrorMessage( "Unsupported save format (" + saveFileFormat + ") when loading: " + this );
	}
}
