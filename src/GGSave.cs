using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Where the save files live. At first the save folder is the data folder itself (the root); a
/// save that comes from the cloud is written to a new folder under the root, which then becomes
/// the save folder, and the folder it replaced is kept as the previous one until it is deleted.
/// Both folders are kept in PlayerPrefs as full paths.
/// </summary>
public static class GGSave
{
    const string k_saveDirectoryKey = "save_directory";
    const string k_previousSaveDirectoryKey = "previous_save_directory";
    const string k_newDirectoryPrefix = "Save_";

    const string k_saveFilePattern = "*.txt";
    const string k_tempFilePattern = "*_TEMP.txt";
    const string k_backupFilePattern = "*_BACKUP.txt";

    public static string rootDirectory
    {
        get { return Application.persistentDataPath; }
    }

    public static string saveDirectory
    {
        get { return PlayerPrefs.GetString( k_saveDirectoryKey, rootDirectory ); }
    }

    /// <summary>
    /// Empty when there is none.
    /// </summary>
    public static string previousSaveDirectory
    {
        get { return PlayerPrefs.GetString( k_previousSaveDirectoryKey, string.Empty ); }
    }

    /// <summary>
    /// Creates an empty folder under the root, named after the time, and gives its full path.
    /// </summary>
    public static string GetNewSaveDirectory()
    {
        string directory = Path.Combine( rootDirectory, k_newDirectoryPrefix + DateTime.Now.Ticks );
        Directory.CreateDirectory( directory );
        return directory;
    }

    public static void ChangeSaveDirectory( string directoryFullPath )
    {
        PlayerPrefs.SetString( k_previousSaveDirectoryKey, saveDirectory );
        PlayerPrefs.SetString( k_saveDirectoryKey, directoryFullPath );
        PlayerPrefs.Save();
    }

    public static void DeletePreviousSavePath()
    {
        PlayerPrefs.DeleteKey( k_previousSaveDirectoryKey );
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The data folder's full path changes when the app is moved or reinstalled. A stored folder
    /// that is not under the current root is moved there: a folder made by GetNewSaveDirectory
    /// keeps its name under the root, and anything else was the old root.
    /// </summary>
    public static void FixPersistedSaveDirectoryFullPaths()
    {
        foreach( string key in new[] { k_saveDirectoryKey, k_previousSaveDirectoryKey } )
        {
            string path = PlayerPrefs.GetString( key, string.Empty );
            if( path == string.Empty || path == rootDirectory || Path.GetDirectoryName( path ) == rootDirectory ) { continue; }

            string name = Path.GetFileName( path.TrimEnd( '/', '\\' ) );
            PlayerPrefs.SetString( key, name.StartsWith( k_newDirectoryPrefix ) ? Path.Combine( rootDirectory, name ) : rootDirectory );
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The save files of a folder, without their temp and backup copies.
    /// </summary>
    public static string[] GetSaveFilePaths( string directoryFullPath )
    {
        return Array.FindAll( Directory.GetFiles( directoryFullPath, k_saveFilePattern ),
            path => !path.EndsWith( k_tempFilePattern.Substring( 1 ) ) && !path.EndsWith( k_backupFilePattern.Substring( 1 ) ) );
    }

    public static string[] GetTempFilePaths( string directoryFullPath )
    {
        return Directory.GetFiles( directoryFullPath, k_tempFilePattern );
    }

    public static string[] GetBackupFilePaths( string directoryFullPath )
    {
        return Directory.GetFiles( directoryFullPath, k_backupFilePattern );
    }

    public static string GetSaveNameFromPath( string path )
    {
        return Path.GetFileName( path );
    }

    public static string ReadFileBase64( string path )
    {
        return Convert.ToBase64String( File.ReadAllBytes( path ) );
    }

    public static void WriteFileBase64( string fileName, string base64Content, string directoryFullPath )
    {
        File.WriteAllBytes( Path.Combine( directoryFullPath, fileName ), Convert.FromBase64String( base64Content ) );
    }

    public static void DeleteFile( string path )
    {
        File.Delete( path );
    }

    public static void DeleteDirectory( string directoryFullPath, bool recursive )
    {
        Directory.Delete( directoryFullPath, recursive );
    }
}
