namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Outcome of activating cloud save.
    /// </summary>
    public enum GGCloudSaveResult
    {
        Success,
        Fail_NotAuthenticated,
        Fail_Mismatch,
        Fail_Backend
    }
}
