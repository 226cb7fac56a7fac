namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Outcome of an upload or download of the save files.
    /// </summary>
    public enum GGSyncResult
    {
        Success,
        Fail_IO,
        Fail_MissingFiles,
        Fail_Serialization,
        Fail_BackendException,
        Fail_DeactivedDevice,
        Fail_NoRemoteData
    }
}
