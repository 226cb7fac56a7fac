// Stand-in for the game backend's push-notification sub-service (GameSparks behind the framework's
// GameBackendService): a registered device token is added to the server's data (BackendStore).
using System;
using BrataRen.Framework.Services.GameBackend.Persistency;

namespace BrataRen.Framework.Services.GameBackend.PushNotification
{
    public class PushNotificationBackendService
    {
        readonly GameBackendService m_backend;

        public PushNotificationBackendService(GameBackendService backend)
        {
            m_backend = backend;
        }

        /// <summary>Answers with the registered token; the player must be authenticated.</summary>
        public void RegisterClient(string token, Action<string> onSuccess, Action<GameBackendServiceException> onError)
        {
            BackendData data = m_backend.LoadForPlayer(onError);
            if (data == null)
                return;
            if (string.IsNullOrEmpty(token))
            {
                onError(new GameBackendServiceException("No device token", "{\"error\":{\"token\":\"REQUIRED\"}}"));
                return;
            }
            if (!data.pushTokens.Contains(token))
                data.pushTokens.Add(token);
            BackendStore.Save(data);
            onSuccess(token);
        }
    }
}
