using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.Framework.Services.GameBackend.PushNotification;

namespace BrataRen.Framework.Services.GameBackend
{
    /// <summary>
    /// The game backend: the player's session and data on the server, its clock, and its push,
    /// live-event and common sub-services (null when the backend context leaves one off).
    /// </summary>
    public interface IGameBackendService : IProvider
    {
        bool IsAvailable { get; }
        bool IsAuthenticated { get; }
        void AddListener(GameBackendServiceEvent eventType, Action listener);
        void RemoveListener(GameBackendServiceEvent eventType, Action listener);
        void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError);
        void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError);
        void SyncDataWithFacebookAuth(string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError);
        void SetData(string key, string value, Action onSuccess, Action<GameBackendServiceException> onError);
        void GetData(string key, Action<string, string> onSuccess, Action<GameBackendServiceException> onError);
        void GetServerTime(Action<DateTime> onSuccess, Action<GameBackendServiceException> onError);
        PushNotificationBackendService GetPushNotificationService();
        LiveEventBackendService GetLiveEventBackendService();
        CommonBackendSubService GetCommonBackendSubService();
    }
}
