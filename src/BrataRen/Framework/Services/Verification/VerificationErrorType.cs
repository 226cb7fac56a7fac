/*
 * Outcomes of a receipt check, with NONE meaning no error.
 */
namespace BrataRen.Framework.Services.Verification
{
    public enum VerificationErrorType
    {
        NONE,
        INVALID_RECEIPT,
        NETWORK_ERROR,
        SERVER_ERROR,
        UNKNOWN
    }
}
