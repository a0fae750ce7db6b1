using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PitchInvaders.Shared.Serialization
{
    /// <summary>
    /// The one JSON format client and server share. Enums are written by name, so data files stay
    /// readable and survive reordered members; numbers are read as well.
    /// </summary>
    public static class SerializationManager
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() }
        };

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, _settings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, _settings);
        }
    }
}
