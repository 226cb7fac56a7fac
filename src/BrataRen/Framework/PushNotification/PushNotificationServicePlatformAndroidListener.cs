/*
 * Receives a refreshed token by this method name and passes it to the base callback.
 */
using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
    public class PushNotificationServicePlatformAndroidListener : PushNotificationServiceListenerBase
    {
        public void onTokenRefresh(string refreshedToken)
        {
            OnTokenReceived(refreshedToken);
        }
    }
}
