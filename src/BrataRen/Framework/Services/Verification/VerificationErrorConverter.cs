using System;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// The server writes the error type in lower case ("invalid_receipt", ...). A missing type
    /// reads as NONE and one this client does not know as UNKNOWN.
    /// </summary>
    public class VerificationErrorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VerificationErrorType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string text = reader.Value as string;
            if (string.IsNullOrEmpty(text))
            {
                return VerificationErrorType.NONE;
            }
            VerificationErrorType type;
            if (Enum.TryParse(text, true, out type) && !char.IsDigit(text[0]))
            {
                return type;
            }
            return VerificationErrorType.UNKNOWN;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }
    }
}
