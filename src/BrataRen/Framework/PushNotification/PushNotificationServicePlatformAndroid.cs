/*
 * Android push service that always reports permission as granted. It receives tokens through the
 * listener object created in Awake, and its registration and Start methods do nothing.
 */
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
    public class PushNotificationServicePlatformAndroid : PushNotificationServiceBase
    {
        public GameObject permissionListenerGo;

        public override void RegisterForPushNotification()
        {
        }

        public override bool HasPermission()
        {
            return true;
        }

        /* IProvider Implementation */

        public override void Awake()
        {
            // base.Awake runs first so the data store and backend exist before any token can
            // arrive.
            base.Awake();
            InstantiateTokenListener<PushNotificationServicePlatformAndroidListener>("FirebaseInstanceIDService");
        }

        public override void Start()
        { 
        }
    }
}
