/*
 * Keeps a device push token and registers it with the game backend. A platform subclass creates a
 * persistent listener object, and its callback stores each token and starts registration. If the
 * backend is not yet authenticated, registration waits for an authentication success or error
 * event. A flag blocks overlapping attempts. It is cleared when the post succeeds or fails, or
 * when authentication fails. A stored boolean keeps a successful registration across sessions.
 * Awake must run before any token arrives, because it gets the data store and the backend from the
 * service locator.
 */
using System;
using UnityEngine;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.GameBackend;

namespace BrataRen.Framework.PushNotification
{
    public abstract class PushNotificationServiceBase : IPushNotification, IProvider
    {
        /// <summary>
        /// Data store keys for the last received token and for the registered flag.
        /// </summary>
        private const string KEY__DEVICE_TOKEN = "key_device_token";
        private const string KEY__DEVICE_REGISTERED = "key_push_device_registered";

        protected IDataStore db;
        private IGameBackendService backend;
        private GameObject permissionListenerGo;
        /// <summary>
        /// True from the start of an attempt until the post finishes or authentication fails. A
        /// token received in between is stored but not posted.
        /// </summary>
        private bool isRegisteringDevice;

        public abstract void RegisterForPushNotification();

        public abstract bool HasPermission();

        public abstract void Start();

        /*
         * @brief: Create the scene object that receives the device token from the platform
         */
        protected void InstantiateTokenListener<T>(string name) where T : PushNotificationServiceListenerBase
        {
            // Only one listener object is created per service; a second call logs and returns.
            if (permissionListenerGo != null)
            {
                Debug.Log("[PushService] Listener is already in scene");
                return;
            }

            permissionListenerGo = new GameObject(name);
            // The object survives scene loads, so the token callback can arrive at any time.
            UnityEngine.Object.DontDestroyOnLoad(permissionListenerGo);
            // Init gives the component OnTokenReceived, which it calls when the platform delivers
            // a token.
            permissionListenerGo.AddComponent<T>().Init(OnTokenReceived);
        }

        protected void OnTokenReceived(string token)
        {
            Debug.Log("[PushService] Received push token");
            // The token is stored first so that OnBackendAuthSuccess can read it back later
            // through GetDeviceToken.
            db.SetString(KEY__DEVICE_TOKEN, token, true);
            RegisterTokenWithBackend(token);
        }

        public bool DidRegisterForPushNotification()
        {
            // Stays false until a post has succeeded.
            return db.GetBool(KEY__DEVICE_REGISTERED, false);
        }

        public string GetDeviceToken()
        {
            return db.GetString(KEY__DEVICE_TOKEN, null);
        }

        /*
         * @brief: Send the token to the backend, waiting for authentication if needed
         */
        protected void RegisterTokenWithBackend(string token)
        {
            if (isRegisteringDevice)
            {
                return;
            }

            isRegisteringDevice = true;

            // Posts at once only when the backend is both available and authenticated; otherwise
            // it waits for either authentication event.
            if (backend.IsAvailable && backend.IsAuthenticated)
            {
                PostToken(token);
            }
            else
            {
                Debug.Log("[PushService] Waiting for backend authentication");
                // Each handler removes both listeners with new delegates. These equal the added
                // ones because they wrap the same method on the same instance.
                backend.AddListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, new Action(OnBackendAuthSuccess));
                backend.AddListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, new Action(OnBackendAuthError));
            }
        }

        private void OnBackendAuthError()
        {
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, new Action(OnBackendAuthSuccess));
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, new Action(OnBackendAuthError));
            // Clearing the flag lets the next received token start a new attempt.
            isRegisteringDevice = false;
            Debug.LogWarning("[PushService] Backend failed to authenticate");
        }

        private void OnBackendAuthSuccess()
        {
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, new Action(OnBackendAuthSuccess));
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, new Action(OnBackendAuthError));
            // Posts the stored token rather than the one that started the wait, so a token stored
            // while waiting is the one sent.
            PostToken(GetDeviceToken());
        }

        private void PostToken(string token)
        {
            backend.GetPushNotificationService().RegisterClient(token, (string response) =>
            {
                isRegisteringDevice = false;
                // Only a successful post sets the registered flag.
                db.SetBool(KEY__DEVICE_REGISTERED, true, true);
                Debug.Log("[PushService] Successfully registered device");
            }, (GameBackendServiceException exception) =>
            {
                isRegisteringDevice = false;
                Debug.LogError("[PushService] Error while registering device: " + exception);
            });
        }

        /* IProvider Implementation */

        public virtual void Awake()
        {
            db = ServiceLocator.Instance.GetService<IDataStore>();
            backend = ServiceLocator.Instance.GetService<IGameBackendService>();
        }

        /// <summary>
        /// Removes both authentication listeners whether or not they were added. It also destroys
        /// the listener object so that no later token reaches this instance.
        /// </summary>
        public virtual void Destroy()
        {
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_SUCCESS, new Action(OnBackendAuthSuccess));
            backend.RemoveListener(GameBackendServiceEvent.AUTHENTICATION_ERROR, new Action(OnBackendAuthError));
            if (permissionListenerGo != null)
            {
                UnityEngine.Object.Destroy(permissionListenerGo);
                permissionListenerGo = null;
            }
        }
    }
}
