/*
 * Push service for when no platform service is used. Lifecycle methods do nothing, and
 * registration only writes a log line. Every query reports no permission, no registration and no
 * token.
 */
using UnityEngine;
using BrataRen.Framework.Services;

namespace BrataRen.Framework.PushNotification
{
    public class PushNotificationServiceMock : IPushNotification, IProvider
    {
        /* IProvider Implementation */

        public void Awake()
        { 
        }

        public void Start()
        {
        }

        public void Destroy()
        {
        }

        public void RegisterForPushNotification()
        {
            Debug.Log("[PushService] [Mock] Registering for push notification");
        }

        public bool DidRegisterForPushNotification()
        {
            return false;
        }

        public bool HasPermission()
        {
            return false;
        }

        public string GetDeviceToken()
        {
            return null;
        }
    }
}
