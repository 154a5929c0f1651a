/*
 * Copies a byte array into a new MemoryStream and rewinds it to position zero, so reading starts
 * at the first byte.
 */
using System.IO;

namespace NorroBex.Classes
{
    public static class StreamExtensions
    {
        public static MemoryStream ToStream(this byte[] bytes)
        {
            var stream = new MemoryStream();
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
            return stream;
        }
    }
}
