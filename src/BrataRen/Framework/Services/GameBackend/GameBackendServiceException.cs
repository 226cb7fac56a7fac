using System;

namespace BrataRen.Framework.Services.GameBackend
{
    /// <summary>
    /// A failed backend request; rawAsJSON holds the backend's error body as it came, or null
    /// when there was none.
    /// </summary>
    public class GameBackendServiceException : Exception
    {
        public readonly string rawAsJSON;

        public GameBackendServiceException(string i_message, string i_rawAsJSON = null) : base(i_message)
        {
            rawAsJSON = i_rawAsJSON;
        }

        public override string ToString()
        {
            return Message + (rawAsJSON != null ? " " + rawAsJSON : string.Empty);
        }
    }
}
