/*
 * Thin static wrappers over Newtonsoft JsonConvert; unlike the cloud-save helpers, errors
 * propagate to the caller instead of returning null.
 */
using Newtonsoft.Json;

namespace BrataRen.MergeDragons
{
    public class JSONUtils
    {
        public static string Serialize(object i_object)
        {
            return JsonConvert.SerializeObject( i_object );
        }

        public static T Deserialize<T>(string i_jsonString)
        {
            return JsonConvert.DeserializeObject<T>( i_jsonString );
        }
    }
}
