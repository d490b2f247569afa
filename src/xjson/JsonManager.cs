using Newtonsoft.Json;

namespace xjson
{
    /// <summary>
    /// JSON to and from the devices. Member names are kept as written; non-ASCII is escaped so
    /// that the text's length in chars is its length in bytes.
    /// </summary>
    public static class JsonManager
    {
        static readonly JsonSerializerSettings mSettings = new JsonSerializerSettings
        {
            StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
        };

        /// <summary>
        /// Returns default(T) on null, empty or bad input; never throws.
        /// </summary>
        public static T UnPackage<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(json, mSettings);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        public static string Package(object obj)
        {
            return JsonConvert.SerializeObject(obj, mSettings);
        }
    }
}
