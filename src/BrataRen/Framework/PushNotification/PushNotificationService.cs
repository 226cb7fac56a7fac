using UnityEngine;

namespace BrataRen.Framework.PushNotification
{
    public static class PushNotificationService
    {
        /// <summary>
        /// The push service of the platform the game runs on; platforms without one get the mock.
        /// </summary>
        public static IPushNotification GetPlatformService()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return new PushNotificationServicePlatformAndroid();
            }
            return new PushNotificationServiceMock();
        }
    }
}
