// Stand-in for the framework's Facebook adapter over the Facebook SDK: logging in signs in the local player that the
// environment variable MD_FB_USER names (the name is also the user id); with MD_FB_USER unset the login is
// cancelled, as when the player closes the dialog. Friends come from the Facebook stand-in's data (FacebookStore).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using AccessToken = global::Facebook.Unity.AccessToken;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public class FacebookAdapterService : IFacebook
    {
        readonly string[] m_permissions;
        readonly Dictionary<FacebookEvent, List<Action>> m_listeners = new Dictionary<FacebookEvent, List<Action>>();
        readonly FBPicture m_picture = new FBPicture();
        bool m_initialized;
        bool m_detailedProfile;
        FBUser m_me;

        public FacebookAdapterService(string[] permissions)
        {
            m_permissions = permissions;
        }

        public FBPicture fbPicture
        {
            get { return m_picture; }
        }

        public void Awake()
        {
        }

        public void Start()
        {
        }

        public void Destroy()
        {
            m_listeners.Clear();
        }

        /// <summary>
        /// Starts the SDK, with no session: the stand-in keeps none from an earlier run. A login before this fails.
        /// Reads whether the profile data is to be detailed.
        /// </summary>
        public void Initialize()
        {
            m_initialized = true;
            AccessToken.CurrentAccessToken = null;
            m_detailedProfile = Context.Context.GetInstance().GetData("FacebookAdapterService", "FacebookDetailedProfileFlag") is bool on && on;
            Debug.Log("[Facebook] Initialized");
        }

        public void Login(Action onSuccess, Action<bool> onFailure)
        {
            string user = System.Environment.GetEnvironmentVariable("MD_FB_USER");
            if (!m_initialized || string.IsNullOrEmpty(user))
            {
                Debug.Log(m_initialized ? "[Facebook] Login cancelled" : "[Facebook] Login before Initialize");
                onFailure(m_initialized);
                return;
            }

            AccessToken.CurrentAccessToken = new AccessToken(FacebookStore.TokenOf(user), user, m_permissions);
            var profile = new Dictionary<string, object> { { "id", user }, { "name", user } };
            if (m_detailedProfile)
                profile["friends"] = FacebookStore.FriendsOf(FacebookStore.Load(), user).Select(f => f.Id).ToArray();
            m_me = new FBUser { Id = user, Name = user, RawData = JsonConvert.SerializeObject(profile) };
            Debug.Log("[Facebook] Logged in as " + user);
            onSuccess();
            Send(FacebookEvent.LOGGED_IN);
        }

        public bool IsLoggedIn()
        {
            return AccessToken.CurrentAccessToken != null && m_me != null;
        }

        public FBUser GetMe()
        {
            return IsLoggedIn() ? m_me : null;
        }

        /// <summary>Null while no one is logged in.</summary>
        public FBUser[] GetFriends()
        {
            return IsLoggedIn() ? FacebookStore.FriendsOf(FacebookStore.Load(), m_me.Id).ToArray() : null;
        }

        public string GetCurrentAccessToken()
        {
            return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : null;
        }

        public void UpdateFBScore()
        {
            Send(FacebookEvent.SCORE_UPDATED);
        }

        public void AddListener(FacebookEvent eventType, Action listener)
        {
            if (!m_listeners.ContainsKey(eventType))
                m_listeners[eventType] = new List<Action>();
            m_listeners[eventType].Add(listener);
        }

        public void RemoveListener(FacebookEvent eventType, Action listener)
        {
            if (m_listeners.ContainsKey(eventType))
                m_listeners[eventType].Remove(listener);
        }

        void Send(FacebookEvent eventType)
        {
            if (m_listeners.ContainsKey(eventType))
            {
                foreach (Action listener in m_listeners[eventType].ToArray())
                    listener();
            }
        }
    }
}
