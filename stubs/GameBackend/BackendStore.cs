// Stand-in for the game backend's server-side storage (GameSparks behind the framework's GameBackendService): what
// the server holds — the player's data, the A/B answer, the live event, app settings, the answers of the server's
// scripted events, registered push tokens — is kept in GameBackend.json in the data folder and read from there for
// every request. A file that cannot be read is a server that cannot be reached.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.Framework.Services.GameBackend.LiveEvent;

namespace BrataRen.Framework.Services.GameBackend.Persistency
{
    public class BackendData
    {
        /// <summary>The player's key-value data (SetData/GetData).</summary>
        public Dictionary<string, string> playerData = new Dictionary<string, string>();
        /// <summary>The Facebook token the player is linked with, if any.</summary>
        public string facebookToken;
        /// <summary>Why the server deactivated this player; null while the player is active.</summary>
        public string inactiveReason;
        public List<string> pushTokens = new List<string>();
        /// <summary>The A/B service's answer: {"test": key, "variant": key, "config": {name: value}}.</summary>
        public JObject abTest;
        public LiveEventRO liveEvent;
        public Dictionary<string, RemoteAppSettings> appSettings = new Dictionary<string, RemoteAppSettings>();
        /// <summary>The script data each scripted event (by event key) answers with.</summary>
        public Dictionary<string, JObject> scriptEvents = new Dictionary<string, JObject>();
    }

    public static class BackendStore
    {
        const string k_fileName = "GameBackend.json";

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, k_fileName); }
        }

        /// <summary>The server's data, empty when nothing was stored yet; null when the file cannot be read.</summary>
        public static BackendData Load()
        {
            if (!File.Exists(FilePath))
                return new BackendData();
            try
            {
                return JsonConvert.DeserializeObject<BackendData>(File.ReadAllText(FilePath)) ?? new BackendData();
            }
            catch (Exception e)
            {
                Debug.LogError("[GameBackend] Server data unreadable: " + e.Message);
                return null;
            }
        }

        public static void Save(BackendData data)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }
    }
}
