using PitchInvaders.Shared.Serialization;

namespace PitchInvaders.Shared.Networking
{
    /// <summary>
    /// The envelope of every REST answer: data holds the payload, itself serialized to a string.
    /// </summary>
    public class RestMessage
    {
        public string data;

        /// <summary>
        /// Reads the envelope from a response body.
        /// </summary>
        public static RestMessage DeserializeRestDebug(string json)
        {
            return SerializationManager.Deserialize<RestMessage>(json);
        }
    }
}
