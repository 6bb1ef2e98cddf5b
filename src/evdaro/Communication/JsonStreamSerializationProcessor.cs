/*
 * Fills the two hooks of the base framing with Json.NET. Each object becomes UTF-8 JSON text that
 * carries its type names.
 */
using System.Text;
using Newtonsoft.Json;

namespace evdaro.Communication
{
    /// <summary>
    /// Objects framed as StreamSerializationProcessor describes, as JSON text with their type
    /// names in UTF-8.
    /// </summary>
    public class JsonStreamSerializationProcessor : StreamSerializationProcessor
    {
        /// <summary>
        /// With TypeNameHandling.All, a $type property is written for every object.
        /// DeserializeObject needs it to rebuild the sent type.
        /// </summary>
        static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All };

        public JsonStreamSerializationProcessor(CommunicationSettings settings)
        {
        }

        protected override byte[] Serialize(object obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj, jsonSettings));
        }

        protected override object Deserialize(byte[] bytes)
        {
            return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(bytes), jsonSettings);
        }
    }
}
