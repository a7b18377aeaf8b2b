using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace QUADATO.Harness.Common.Persistence.Serialization
{
    public static class ByteSerializer
    {
        /// <summary>
        /// The bytes of a [Serializable] object graph.
        /// </summary>
        public static byte[] Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }
    }
}
