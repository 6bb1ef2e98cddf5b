using System;
using System.Collections.Generic;
using System.IO;

namespace evdaro.Communication
{
    /// <summary>
    /// The framing that the Binary and the Json mode share: each object goes over the stream as
    /// the length of its bytes (4 bytes, little endian) followed by those bytes. Frames may be
    /// split or joined by the stream in any way. A frame that does not deserialize is reported
    /// through DeserializationException and skipped.
    /// </summary>
    public abstract class StreamSerializationProcessor
    {
        const int lengthSize = 4;

        readonly MemoryStream pending = new MemoryStream();

        public event EventHandler<DeserializationExceptionEventArgs> DeserializationException;

        protected abstract byte[] Serialize(object obj);

        protected abstract object Deserialize(byte[] bytes);

        /// <summary>
        /// The object's bytes with the frame around them, ready to be sent.
        /// </summary>
        public byte[] GetSerializedObject(object obj)
        {
            var bytes = Serialize(obj);
            var frame = new byte[lengthSize + bytes.Length];
            BitConverter.GetBytes(bytes.Length).CopyTo(frame, 0);
            bytes.CopyTo(frame, lengthSize);
            return frame;
        }

        /// <summary>
        /// Takes count bytes of buffer and returns each object whose frame they finish.
        /// </summary>
        public IEnumerable<object> Process(byte[] buffer, int count)
        {
            pending.Write(buffer, 0, count);

            var objects = new List<object>();
            var data = pending.GetBuffer();
            var length = (int)pending.Length;
            var position = 0;
            while (length - position >= lengthSize)
            {
                var size = BitConverter.ToInt32(data, position);
                if (size < 0)
                {
                    // Nothing after a broken length can be found again, so it is all dropped.
                    OnDeserializationException(new InvalidDataException("Invalid frame length " + size));
                    position = length;
                    break;
                }
                if (length - position - lengthSize < size)
                    break;

                var bytes = new byte[size];
                Array.Copy(data, position + lengthSize, bytes, 0, size);
                position += lengthSize + size;
                try
                {
                    objects.Add(Deserialize(bytes));
                }
                catch (Exception exc)
                {
                    OnDeserializationException(exc);
                }
            }

            var rest = new byte[length - position];
            Array.Copy(data, position, rest, 0, rest.Length);
            pending.SetLength(0);
            pending.Write(rest, 0, rest.Length);
            return objects;
        }

        void OnDeserializationException(Exception exc)
        {
            DeserializationException?.Invoke(this, new DeserializationExceptionEventArgs() { Exception = exc });
        }
    }
}
