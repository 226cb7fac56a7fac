// Stand-in for the game backend's common sub-service (GameSparks behind the framework's GameBackendService): an
// application's settings are the ones the server's data holds under its name (BackendStore).
using System;
using BrataRen.Framework.Services.GameBackend.Persistency;

namespace BrataRen.Framework.Services.GameBackend.Common
{
    public class RemoteAppSettings
    {
        public string CurrentVersion { get; set; }
    }

    public class CommonBackendSubService
    {
        public void GetApplicationSettings(string appName, Action<RemoteAppSettings> onSuccess, Action<GameBackendServiceException> onError)
        {
            BackendData data = BackendStore.Load();
            RemoteAppSettings settings;
            if (data == null)
                onError(new GameBackendServiceException("Backend not reachable"));
            else if (!data.appSettings.TryGetValue(appName, out settings))
                onError(new GameBackendServiceException("No settings for " + appName, "{\"error\":{\"appName\":\"NOT_FOUND\"}}"));
            else
                onSuccess(settings);
        }
    }
}
