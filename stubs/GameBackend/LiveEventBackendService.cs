// Stand-in for the game backend's live-event sub-service (GameSparks behind the framework's GameBackendService):
// the active live event is the one the server's data holds (BackendStore).
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend.Persistency;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
    public class LiveEventRewardTier
    {
        public string RewardObjectID { get; set; }
        public int Tier { get; set; }
    }

    public class LiveEventRewardData
    {
        public List<LiveEventRewardTier> Tiers { get; set; } = new List<LiveEventRewardTier>();
    }

    /// <summary>A live event as the server describes it; timestamps are Unix seconds (UTC).</summary>
    public class LiveEventRO
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public long TeaserStartDateTimestamp { get; set; }
        public long StartDateTimestamp { get; set; }
        public long EndDateTimestamp { get; set; }
        public string CustomData { get; set; }
        public LiveEventRewardData RewardData { get; set; } = new LiveEventRewardData();
    }

    public class LiveEventBackendService
    {
        public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError)
        {
            BackendData data = BackendStore.Load();
            if (data == null)
                onError(new GameBackendServiceException("Backend not reachable"));
            else if (data.liveEvent == null)
                onError(new GameBackendServiceException("No active live event", "{\"error\":{\"liveEvent\":\"NOT_FOUND\"}}"));
            else
                onSuccess(data.liveEvent);
        }
    }
}
