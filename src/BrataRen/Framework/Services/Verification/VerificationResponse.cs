using Newtonsoft.Json;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Result of a verification call; status and type are read and written through their own
    /// converters rather than as plain enum values.
    /// </summary>
    public sealed class VerificationResponse
    {
        // Serializer which creates a JsonConverter from VerificationStatusConverter class

        [JsonConverter(
            typeof(VerificationStatusConverter)
        )]
        public VerificationStatus status;

        // Serializer which creates a JsonConverter from VerificationErrorConverter class

        [JsonConverter(
           typeof(VerificationErrorConverter)
        )]
        public VerificationErrorType type;

        public string message;

        /// <summary>
        /// Parameter order is status, type, message, which differs from the order the fields are
        /// assigned.
        /// </summary>
        public VerificationResponse(VerificationStatus status, VerificationErrorType type, string message)
        {
            this.message = message;
            this.status = status;
            this.type = type;
        }
    }
}
