using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// A save found in the backend when cloud save is activated: both summaries for the player to
    /// choose from, and the remote data as the backend answered it (save data and metadata keys).
    /// </summary>
    public class GGCloudSaveMismatch
    {
        public GGSaveMetaData localMetadata;
        public GGSaveMetaData remoteMetadata;
        public Dictionary<string, string> remoteData;
    }
}
