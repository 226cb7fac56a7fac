/*
 * Syncs the local save directory with backend storage under two keys. One key holds a JSON
 * dictionary of save file names mapped to Base64 file contents, and the other holds metadata such
 * as date, stars, dragon power and app version. An upload reads every file, checks that the
 * required files exist, serializes the data and stores it, then uploads the metadata only after
 * the save data was stored. A download fetches the dictionary, writes it into a new save
 * directory, switches GGSave to it and then deletes the old directory. Results reach the caller as
 * GGSyncResult values through optional callbacks. The JSON helpers catch their own exceptions and
 * return null or the type's default value instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using BrataRen;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Cloud save API to sync the local save files with the backend storage.
    /// <br>This implementation also generates save metadata and stores it beside the save data.</br>
    /// </summary>
    public static class GGCloudSaveUtilities
    {
        /// <summary>
        /// Backend key for the serialized file dictionary; remote data dictionaries are also
        /// expected to carry it.
        /// </summary>
        private const string SAVE_DATA_KEY = "save_data";
        /// <summary>
        /// Metadata is stored under its own key, so it can be fetched and compared without
        /// downloading the whole save.
        /// </summary>
        private const string SAVE_METADATA_KEY = "save_metadata";
        
        /// <summary>
        /// Returns true only for a non-null dictionary containing both keys; the values are not
        /// inspected, so empty strings still count as present.
        /// </summary>
        public static bool HasRemoteSaveData( Dictionary<string, string> remoteData )
        {
            if (remoteData == null) return false;

            foreach (string requiredKey in requiredRemoteDataKeys)
            {
                if (!remoteData.ContainsKey(requiredKey))
                {
                    return false;
                }
            }
            return true;
        }

        public static void UploadSaveData( Action<GGSyncResult> callback )
        {
            IGameBackendService service = GGServices.GetGameBackendService();
            Debug.Log("[CloudSave] Uploading save data");

            // Both are captured before any check, so the metadata describes the game state at the
            // moment the upload started.
            Dictionary<string,string> saveData = GetSaveData();
            GGSaveMetaData metaData = CreateMetaData();

            // Fatal: Couldn't create save OR Couldn't read all save data
            if(saveData == null)
            {
                Debug.Log("[CloudSave] Couldn't get save data");
                if(callback != null) callback(GGSyncResult.Fail_IO);
                return;
            }

            // Fatal: Save has missing files
            if(!HasRequiredFiles(saveData))
            {
                Debug.Log("[CloudSave] Save has missing files");
                if(callback != null) callback(GGSyncResult.Fail_MissingFiles);
                return;
            }

            // Fatal: Cannot serialize save data
            string saveDataString = Serialize(saveData);
            // Serialize returns null on an exception, and this check also rejects an empty result.
            if(string.IsNullOrEmpty(saveDataString))
            {
                Debug.Log("[CloudSave] Save data couldn't be serialized");
                if(callback != null) callback(GGSyncResult.Fail_Serialization);
                return;
            }
            
            // Save data goes up first and metadata only after it succeeds; if the metadata upload
            // then fails, the backend already holds the new save data while the callback reports
            // the metadata failure.
            service.SetData(SAVE_DATA_KEY, saveDataString, () =>
            {
                Debug.Log("[CloudSave] Save data is uploaded.");
                UploadMetaData(metaData, (GGSyncResult result) =>
                {
                    if(callback != null) callback(result);
                });
            }, (GameBackendServiceException ex) => 
            {
                // Only the specific backend error types listed in ShouldDeactivatePlayer map to
                // Fail_DeactivedDevice; every other backend error maps to Fail_BackendException.
                bool shouldDeactivatePlayer = ShouldDeactivatePlayer(ex);
                if(shouldDeactivatePlayer)
                {
                    Debug.LogError("[CloudSave] Fatal error. Deactivating device: "+ex);
                    if(callback != null) callback(GGSyncResult.Fail_DeactivedDevice);
                }
                else
                {
                    Debug.LogError("[CloudSave] Exception while setting data to backend: "+ex);
                    if(callback != null) callback(GGSyncResult.Fail_BackendException);
                }
            });
            
        }
        
        /// <summary>
        /// Validate the specified GameBackendServiceException
        /// </summary>
        /// <param name="ex">Exception</param>
        public static bool ShouldDeactivatePlayer( GameBackendServiceException ex )
        {
            // Returns false whenever the raw JSON is missing, cannot be parsed, or has no result
            // type. Otherwise it does an exact, case-sensitive match: "ERROR_PLAYER_NOT_FOUND"
            // gives true, but "error_player_not_found" gives false.
            if( string.IsNullOrEmpty(ex.rawAsJSON) ) return false;

            GGBackEndSyncResponse response = Deserialize<GGBackEndSyncResponse>( ex.rawAsJSON );

            if( response == null ) return false;

            bool hasValidResult = response.result != null && string.IsNullOrEmpty(response.result.type) == false;

            if( hasValidResult == false ) return false;

            // Fatal: No game data OR invalid player id OR no player found
            bool shouldDeactivatePlayer = response.result.type.Equals("ERROR_GAME_DATA_NOT_FOUND") 
            || response.result.type.Equals("ERROR_INVALID_PLAYER_ID") 
            || response.result.type.Equals("ERROR_PLAYER_NOT_FOUND");

            return shouldDeactivatePlayer;
        }

        public static void DownloadSaveData( Action<GGSyncResult> callback )
        {
            IGameBackendService service = GGServices.GetGameBackendService();
            // A missing or empty value means nothing is stored remotely; any other value is
            // applied to the local save inside this callback, and the result of that is passed on.
            service.GetData(SAVE_DATA_KEY, (string key, string val) =>
            {
                if(string.IsNullOrEmpty(val))
                {
                    if(callback != null) callback(GGSyncResult.Fail_NoRemoteData);
                }
                else
                {
                    GGSyncResult result = OverrideLocalSaveWithData(val);
                    if(callback != null) callback(result);
                }
            }, (GameBackendServiceException ex) => 
            {
                Debug.LogError("[CloudSave] Exception while getting data from backend: "+ex);
                if(callback != null) callback(GGSyncResult.Fail_BackendException);
            });
        }

        public static string ExtractSaveDataFromRemoteData( Dictionary<string, string> remoteData )
        {
            // remoteData must not be null here, unlike in HasRemoteSaveData; a missing key gives
            // null.
            if (!remoteData.ContainsKey(SAVE_DATA_KEY)) return null;
            return remoteData[SAVE_DATA_KEY];
        }

        /// <summary>
        /// Overrides the local save with data coming from the backend. Generates a new Save directory and activates it.
        /// </summary>
        /// <param name="saveDataString">Backup save data</param>
        public static GGSyncResult OverrideLocalSaveWithData( string saveDataString )
        {
            Debug.Log("[CloudSave] Overriding local save");
            // Deserialize swallows parse errors and yields null, so corrupt JSON and the JSON
            // literal null both end as Fail_Serialization.
            Dictionary<string,string> saveData = Deserialize<Dictionary<string,string>>(saveDataString);

            // Fatal: Bad save data
            if(saveData == null)
            {
                Debug.Log("[CloudSave] Couldn't deserialize data");
                return GGSyncResult.Fail_Serialization;
            }

            // Fatal: Missing required files
            if(!HasRequiredFiles(saveData)) 
            {
                Debug.Log("[CloudSave] Required files are missing");
                return GGSyncResult.Fail_MissingFiles;
            }
            
            // Create new local save directory    
            string newDirectory = GGSave.GetNewSaveDirectory();
            // Writing into a fresh directory keeps the active save untouched if writing fails. On
            // failure, Fail_IO is returned, but files already written may remain in the new
            // directory.
            bool isSuccess = WriteSaveData(saveData, newDirectory);
            if(!isSuccess)
            {
                Debug.Log("[CloudSave] io fail");
                return GGSyncResult.Fail_IO;
            }
            
            // Activate new save directory if new directory is written successfully
            GGSave.ChangeSaveDirectory( newDirectory );

            // Delete old local save directory
            string oldDirectory = GGSave.previousSaveDirectory;
            // The old directory is no longer active after the switch, so it can be deleted. A
            // failed deletion is only logged, and the method still reports Success.
            bool didDelete = DeleteAllSaveFiles( oldDirectory );
            if(didDelete)
            {
                // The recorded previous path is cleared only after its files are gone, so a failed
                // deletion leaves it recorded.
                GGSave.DeletePreviousSavePath();
            }

            Debug.Log("[CloudSave] Successfully overriden local save files");
            return GGSyncResult.Success;
        }

        public static void UploadMetaData( GGSaveMetaData metaData, Action<GGSyncResult> callback )
        {
            Debug.Log("[CloudSave] Uploading meta data");
            IGameBackendService service = GGServices.GetGameBackendService();

            string metaDataJSONString = Serialize( metaData );
            // Only null counts as a failure here; an empty string would be uploaded.
            if( metaDataJSONString == null )
            {
                Debug.Log("[CloudSave] Cloudn't serialize meta data");
                if(callback != null) callback(GGSyncResult.Fail_Serialization);
                return;
            }

            // Success is reported only after the backend confirms the write.
            service.SetData(SAVE_METADATA_KEY, metaDataJSONString, () =>
            {
                Debug.Log("[CloudSave] meta data is uploaded");
                if(callback != null) callback(GGSyncResult.Success);
            }, (GameBackendServiceException ex) => 
            {
                Debug.LogError("[CloudSave] Exception while setting metadata to backend: "+ex);
                if(callback != null) callback(GGSyncResult.Fail_BackendException);
            });
        }

        public static void DownloadMetaData( Action<GGSaveMetaData, GGSyncResult> callback )
        {
            IGameBackendService service = GGServices.GetGameBackendService();
            // Every failure calls back with null metadata, so callers must check the result before
            // using it.
            service.GetData(SAVE_METADATA_KEY, (string key, string val) =>
            {
                if(string.IsNullOrEmpty(val))
                {
                    if(callback != null) callback(null, GGSyncResult.Fail_NoRemoteData);
                }
                else
                {
                    GGSaveMetaData metaData = Deserialize<GGSaveMetaData>(val);
                    if(metaData == null)
                    {
                        if(callback != null) callback(null, GGSyncResult.Fail_Serialization);
                        return;
                    }

                    if(callback != null) callback(metaData, GGSyncResult.Success);
                }
            }, (GameBackendServiceException ex) => 
            {
                Debug.LogError("[CloudSave] Exception while getting metadata from backend: "+ex);
                if(callback != null) callback(null, GGSyncResult.Fail_BackendException);
            });
        }

        public static GGSaveMetaData CreateMetaData()
        {
            // The date is local time from DateTime.Now, and the other fields are read from the
            // current game state at the moment of the call.
            return new GGSaveMetaData(){
                date = DateTime.Now,
                stars = LevelDataManager.TotalStarsEarned,
                dragonPower = LevelDataManager.GetTotalDragonPowerInAllCamps(),
                appVersion = AppSettings.version
            };
        }

        public static GGCloudSaveMismatch CreateMismatchData( Dictionary<string, string> remoteData )
        {
            // Returns null when the metadata key is missing or its JSON cannot be parsed. The save
            // data key is not checked here, and remoteData must not be null.
            if (!remoteData.ContainsKey(SAVE_METADATA_KEY)) return null;

            string remoteMetaDataString = remoteData[SAVE_METADATA_KEY];
            GGSaveMetaData remoteMetaData = Deserialize<GGSaveMetaData>(remoteMetaDataString);
            if (remoteMetaData == null) return null;
    	
            // Local metadata is rebuilt now, so the mismatch compares the current local state with
            // the stored remote snapshot, and the whole remote dictionary is kept for later use.
            return new GGCloudSaveMismatch()
            {
                localMetadata = GGCloudSaveUtilities.CreateMetaData(), 
                remoteMetadata = remoteMetaData, 
                remoteData = remoteData
            };
        }

        /// <summary>
        /// Retreives all save data from local dir into a dictionary of filenames as keys with Base64 formatting of saved data as values.
        /// </summary>
        /// <returns>A Dictionary of filenames as keys and Base64 formatted string contents as values of Save directory.</returns>
        public static Dictionary<string,string> GetSaveData()
        {
            // Reading is all or nothing: any failure, including two paths that map to the same
            // save name (which makes Add throw), returns null instead of a partial dictionary.
            Dictionary<string,string> saveData = new Dictionary<string, string>();
            
            try
            {		
                string[] filePaths = GGSave.GetSaveFilePaths(GGSave.saveDirectory);

                for(int i=0;i<filePaths.Length;++i)
                {
                    string path = filePaths[i];
                    string fileName = GGSave.GetSaveNameFromPath(path);
                    string content = GGSave.ReadFileBase64(path);
                    saveData.Add(fileName, content);
                }

                return saveData;
            }
            catch(Exception ex)
            {
                Debug.Log("[CloudSave] Error while reading all save data: "+ex);
                return null;
            }
        }

        /// <summary>
        /// Writes all save data (filenames as keys, Base64 formatted contents as values) into the given directory.
        /// </summary>
        /// <returns>True if all files were written.</returns>
        public static bool WriteSaveData(Dictionary<string,string> saveData, string directoryFullPath)
        {
            try
            {		
                // Every name is validated before any file is written, so one bad key such as
                // "../x" or ".." leaves the directory unwritten.
                foreach(string fileName in saveData.Keys)
                {
                    if(!IsPlainFileName(fileName))
                    {
                        throw new ArgumentException("Invalid save file name: " + fileName);
                    }
                }

                foreach(string fileName in saveData.Keys)
                {
                    // A failure partway through this loop leaves the files written so far in place
                    // and returns false.
                    GGSave.WriteFileBase64(fileName, saveData[fileName], directoryFullPath);
                }
                
                return true;
                
            }
            catch(Exception ex)
            {
                Debug.Log("[CloudSave] Error while writing all save data to ("+directoryFullPath+"): "+ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the given save directory, or only its save files if it is the root directory.
        /// </summary>
        /// <returns>True if the save files were deleted.</returns>
        public static bool DeleteAllSaveFiles(string directoryFullPath)
        {
            // The paths are compared as exact strings, so a differently formatted path to the same
            // folder is not recognised as the active one.
            bool isActiveSaveDirectory = directoryFullPath.Equals( GGSave.saveDirectory );
            // Cannot delete current save directory
            if( isActiveSaveDirectory )
            {
                Debug.Log("[CloudSave] Cannot delete active save folder!: "+directoryFullPath);
                return false;
            }

            try
            {
                // The root directory itself is kept, and only its save, backup and temp files are
                // removed; any other save folder is deleted with everything in it.
                bool isRootDirectory = directoryFullPath.Equals( GGSave.rootDirectory ); // root folder! cannot be deleted!

                if(!isRootDirectory) // Save folders will be deleted.
                {
                    Debug.Log("[CloudSave] It's not root path. Deleting folder: "+directoryFullPath);
                    GGSave.DeleteDirectory( directoryFullPath, recursive: true );
                }
                else // save files will be deleted!
                {
                    Debug.Log("[CloudSave] It's root path!: "+directoryFullPath);
                    DeleteAllSaveFilesOneByOne( directoryFullPath );
                }
                return true;
            }
            catch(Exception ex)
            {
                Debug.Log("[CloudSave] Error while deleting all save data in ("+directoryFullPath+"): "+ex);

                return false;
            }
        }

        private static bool IsPlainFileName(string fileName)
        {
            // Accepts only a bare name. For example, "a.sav" passes, while "a/b", "a\b", "." and
            // ".." fail, and so does any name that Path.GetFileName would shorten.
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(new char[]{ '/', '\\' }) < 0
                && fileName == System.IO.Path.GetFileName(fileName)
                && fileName != "."
                && fileName != "..";
        }

        private static void DeleteAllSaveFilesOneByOne(string directoryFullPath)
        {
            string[] save_paths = GGSave.GetSaveFilePaths( directoryFullPath );
            string[] backup_paths = GGSave.GetBackupFilePaths( directoryFullPath );
            string[] tmp_paths = GGSave.GetTempFilePaths( directoryFullPath );
            // Union drops duplicate paths, so a path returned by more than one listing is deleted
            // only once.
            IEnumerable<string> filePaths = save_paths.Union<string>( backup_paths ).Union<string>( tmp_paths );

            // delete 1 by 1 since only save, backup and temp files must go
            foreach(string path in filePaths)
            {
                GGSave.DeleteFile(path);
            }
        }

        public static string Serialize( object saveData )
        {
            try
            {
                // Exceptions are logged and turned into null, so every caller has to check the
                // returned string.
                return JsonConvert.SerializeObject( saveData );
            }
            catch(Exception ex)
            {
                Debug.LogError("[CloudSave] Exception while serializing save data: "+ex);
                return null;   
            }
        }

        public static T Deserialize<T>( string str )
        {
            try
            {
                // Both a thrown exception and a null input, which JsonConvert rejects, yield
                // default(T), which is null for the reference types used here.
                return JsonConvert.DeserializeObject<T>( str );
            }
            catch( Exception ex )
            {
                Debug.LogError("[CloudSave] Exception while deserialing save data: "+ex);
                return default(T);
            }
        }

        /// <summary>
        /// Validate the saveDataFileNames
        /// </summary>
        /// <param name="saveData">Local save data file names from local save directory</param>
        /// <returns>Return true if hasRequiredFiles</returns>
        private static bool HasRequiredFiles( Dictionary<string,string> saveData )
        {
            // Every required name must be a key; extra keys are allowed and are written or
            // uploaded with the rest.
            foreach(string fileName in requiredFiles)
            {
                if(!saveData.ContainsKey(fileName)) 
                {
                    return false;
                }
            }
            return true;
        }

        #region Static Lists
        /// <summary>
        /// The six names go through GetSaveNameFromPath, so they have the same form as the keys
        /// that GetSaveData produces.
        /// </summary>
        private static readonly List<string> requiredFiles = new List<string>(){
            GGSave.GetSaveNameFromPath(SaveData_ObjectDefState.SaveFileName),
            GGSave.GetSaveNameFromPath(OwnedMonsterManager.SaveFileName),
            GGSave.GetSaveNameFromPath(SaveData_PlayerData.SaveFileName),
            GGSave.GetSaveNameFromPath(SaveData_Settings.SaveFileName),
            GGSave.GetSaveNameFromPath(WorldMapManager.SaveFileName),
            GGSave.GetSaveNameFromPath(SaveData_Tutorial.SaveFileName)
        };

        /// <summary>
        /// The two keys HasRemoteSaveData requires before remote data is treated as a usable save.
        /// </summary>
        private static readonly List<String> requiredRemoteDataKeys = new List<String>(){
            SAVE_DATA_KEY, SAVE_METADATA_KEY
        };
        #endregion
    }
}
