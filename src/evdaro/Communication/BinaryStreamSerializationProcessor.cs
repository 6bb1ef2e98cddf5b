/*
 * Converts between an object and a byte array with the BinaryFormatter, through the two conversion
 * overrides of the base stream processor.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace evdaro.Communication
{
    /// <summary>
    /// Objects framed as StreamSerializationProcessor describes, serialized with the BinaryFormatter.
    /// </summary>
    public class BinaryStreamSerializationProcessor : StreamSerializationProcessor
    {
        public BinaryStreamSerializationProcessor(CommunicationSettings settings)
        {
        }

        protected override byte[] Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                // ToArray copies only the bytes written, not the stream's larger internal buffer.
                return stream.ToArray();
            }
        }

        protected override object Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                // The stream covers exactly the given bytes, and one object graph is read from its
                // start.
                return new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
