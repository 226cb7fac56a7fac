using System;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// The server writes the status in lower case ("valid", "invalid", "error"); a missing or
    /// unknown status reads as ERROR, since no verdict was given.
    /// </summary>
    public class VerificationStatusConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VerificationStatus);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            VerificationStatus status;
            string text = reader.Value as string;
            if (text != null && Enum.TryParse(text, true, out status) && !char.IsDigit(text[0]))
            {
                return status;
            }
            return VerificationStatus.ERROR;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }
    }
}
