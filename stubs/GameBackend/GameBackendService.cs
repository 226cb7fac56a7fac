// Stand-in for the framework's game backend service (GameSparks over the network): the server is the data kept by
// BackendStore. Requests about the player need an authenticated session, and are about the player the device signs
// in as (a Facebook sign-in switches it to that user's own player); authenticating succeeds while the server's data
// can be read. The sub-services are on as the "Context_GameBackend" context says. Answers come at
// once, inside the call, except a data write's: it reaches the server and is answered on the next frame, as an
// upload over the network is in flight for a while.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameBackend.PushNotification;

namespace BrataRen.Framework.Services.GameBackend
{
    public class GameBackendService : IGameBackendService
    {
        const string k_contextName = "Context_GameBackend";

        readonly Dictionary<GameBackendServiceEvent, List<Action>> m_listeners = new Dictionary<GameBackendServiceEvent, List<Action>>();
        bool m_available;
        PushNotificationBackendService m_push;
        LiveEventBackendService m_liveEvents;
        CommonBackendSubService m_common;
        GameBackendConnection m_connection;

        public bool IsAvailable
        {
            get { return m_available; }
        }

        public bool IsAuthenticated { get; private set; }

        public void Awake()
        {
            Context.Context context = Context.Context.GetInstance();
            m_push = Enabled(context, "ctx/data/enablePushNotificationService") ? new PushNotificationBackendService(this) : null;
            m_liveEvents = Enabled(context, "ctx/data/enableLiveEvents") ? new LiveEventBackendService() : null;
            m_common = Enabled(context, "ctx/data/enableCommonBackendSubService") ? new CommonBackendSubService() : null;
            Load();
        }

        public void Start()
        {
        }

        public void Destroy()
        {
            m_listeners.Clear();
            IsAuthenticated = false;
        }

        static bool Enabled(Context.Context context, string key)
        {
            return context.GetData(k_contextName, key) is bool on && on;
        }

        BackendData Load()
        {
            BackendData data = BackendStore.Load();
            m_available = data != null;
            return data;
        }

        /// <summary>The server's data for a request about the player; null after onError ran.</summary>
        internal BackendData LoadForPlayer(Action<GameBackendServiceException> onError)
        {
            BackendData data = Load();
            if (data == null)
                onError(new GameBackendServiceException("Backend not reachable"));
            else if (!IsAuthenticated)
                onError(new GameBackendServiceException("Not authenticated", "{\"error\":{\"authentication\":\"NOTAUTHORIZED\"}}"));
            else
                return data;
            return null;
        }

        public void AddListener(GameBackendServiceEvent eventType, Action listener)
        {
            if (!m_listeners.ContainsKey(eventType))
                m_listeners[eventType] = new List<Action>();
            m_listeners[eventType].Add(listener);
        }

        public void RemoveListener(GameBackendServiceEvent eventType, Action listener)
        {
            if (m_listeners.ContainsKey(eventType))
                m_listeners[eventType].Remove(listener);
        }

        void Send(GameBackendServiceEvent eventType)
        {
            if (m_listeners.ContainsKey(eventType))
            {
                foreach (Action listener in m_listeners[eventType].ToArray())
                    listener();
            }
        }

        public void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (Load() == null)
            {
                IsAuthenticated = false;
                var ex = new GameBackendServiceException("Backend not reachable");
                Debug.Log("[GameBackend] Authentication failed");
                Send(GameBackendServiceEvent.AUTHENTICATION_ERROR);
                onError(ex);
                return;
            }
            IsAuthenticated = true;
            Debug.Log("[GameBackend] Authenticated");
            Send(GameBackendServiceEvent.AUTHENTICATION_SUCCESS);
            onSuccess();
        }

        public void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError)
        {
            BackendData data = LoadForPlayer(onError);
            if (data != null)
                onSuccess(data.Player(data.devicePlayer).inactiveReason == null, data.Player(data.devicePlayer).inactiveReason);
        }

        /// <summary>Switches the device to the player of the token's Facebook user and answers with that player's data.</summary>
        public void SyncDataWithFacebookAuth(string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
        {
            BackendData data = LoadForPlayer(onError);
            if (data == null)
                return;
            if (string.IsNullOrEmpty(accessToken))
            {
                onError(new GameBackendServiceException("No Facebook access token", "{\"error\":{\"accessToken\":\"REQUIRED\"}}"));
                return;
            }
            string user = SocialNetwork.Facebook.FacebookStore.UserOf(accessToken);
            if (user == null)
            {
                onError(new GameBackendServiceException("Invalid Facebook access token", "{\"error\":{\"accessToken\":\"INVALID\"}}"));
                return;
            }
            data.devicePlayer = user;
            BackendStore.Save(data);
            onSuccess(new Dictionary<string, string>(data.Player(user).playerData));
        }

        public void SetData(string key, string value, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            if (m_connection == null)
            {
                m_connection = new GameObject("~GameBackendConnection").AddComponent<GameBackendConnection>();
                UnityEngine.Object.DontDestroyOnLoad(m_connection.gameObject);
            }
            m_connection.StartCoroutine(SetDataNextFrame(key, value, onSuccess, onError));
        }

        IEnumerator SetDataNextFrame(string key, string value, Action onSuccess, Action<GameBackendServiceException> onError)
        {
            yield return null;
            BackendData data = LoadForPlayer(onError);
            if (data == null)
                yield break;
            data.Player(data.devicePlayer).playerData[key] = value;
            BackendStore.Save(data);
            onSuccess();
        }

        /// <summary>Answers with the key and its value, null when the player has none.</summary>
        public void GetData(string key, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
        {
            BackendData data = LoadForPlayer(onError);
            if (data == null)
                return;
            string value;
            data.Player(data.devicePlayer).playerData.TryGetValue(key, out value);
            onSuccess(key, value);
        }

        /// <summary>The server runs on this machine, so its clock is this machine's (UTC).</summary>
        public void GetServerTime(Action<DateTime> onSuccess, Action<GameBackendServiceException> onError)
        {
            if (Load() == null)
                onError(new GameBackendServiceException("Backend not reachable"));
            else
                onSuccess(DateTime.UtcNow);
        }

        public PushNotificationBackendService GetPushNotificationService()
        {
            return m_push;
        }

        public LiveEventBackendService GetLiveEventBackendService()
        {
            return m_liveEvents;
        }

        public CommonBackendSubService GetCommonBackendSubService()
        {
            return m_common;
        }
    }

    /// <summary>The network connection the data writes are in flight on.</summary>
    public class GameBackendConnection : MonoBehaviour
    {
    }
}
