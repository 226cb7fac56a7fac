namespace BrataRen.MergeDragons
{
    /// <summary>
    /// The player's answer to a cloud save mismatch.
    /// </summary>
    public enum GGCloudSaveMismatchAction
    {
        KeepLocalAndDisconnect,
        LoadFromRemote,
        OverrideRemoteWithLocal
    }
}
