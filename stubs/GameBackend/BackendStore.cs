// Stand-in for the game backend's server-side storage (GameSparks behind the framework's GameBackendService): what
// the server holds — each player's data, the player the device signs in as, the A/B answer, the live event, app
// settings, the answers of the server's scripted events, registered push tokens — is kept in GameBackend.json in the
// data folder and read from there for every request. A file that cannot be read is a server that cannot be reached.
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
    public class BackendPlayer
    {
        /// <summary>The player's key-value data (SetData/GetData).</summary>
        public Dictionary<string, string> playerData = new Dictionary<string, string>();
        /// <summary>Why the server deactivated this player; null while the player is active.</summary>
        public string inactiveReason;
    }

    public class BackendData
    {
        /// <summary>Each player by id: the device's own player is "device", a Facebook user's is the user id.</summary>
        public Dictionary<string, BackendPlayer> players = new Dictionary<string, BackendPlayer>();
        /// <summary>The player the device signs in as: its own until a Facebook sign-in switches it to that user's.</summary>
        public string devicePlayer = "device";
        public List<string> pushTokens = new List<string>();
        /// <summary>The A/B service's answer: {"test": key, "variant": key, "config": {name: value}}.</summary>
        public JObject abTest;
        public LiveEventRO liveEvent;
        public Dictionary<string, RemoteAppSettings> appSettings = new Dictionary<string, RemoteAppSettings>();
        /// <summary>The script data each scripted event (by event key) answers with.</summary>
        public Dictionary<string, JObject> scriptEvents = new Dictionary<string, JObject>();

        /// <summary>The player of that id, new and empty when the server has none yet.</summary>
        public BackendPlayer Player(string id)
        {
            BackendPlayer player;
            if (!players.TryGetValue(id, out player))
                players[id] = player = new BackendPlayer();
            return player;
        }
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
