/*
 * A provider that registers for push notifications and reports registration, permission and the
 * device token.
 */
using BrataRen.Framework.Services;

namespace BrataRen.Framework.PushNotification
{
    public interface IPushNotification : IProvider
    {
        void RegisterForPushNotification();

        bool DidRegisterForPushNotification();

        bool HasPermission();

        string GetDeviceToken();
    }
}
