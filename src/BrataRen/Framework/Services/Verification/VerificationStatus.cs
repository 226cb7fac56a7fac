namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// VALID and INVALID are the server's verdict on the receipt; ERROR means there was none. ERROR
    /// comes first, so an answer without a status never reads as VALID.
    /// </summary>
    public enum VerificationStatus
    {
        ERROR,
        VALID,
        INVALID
    }
}
