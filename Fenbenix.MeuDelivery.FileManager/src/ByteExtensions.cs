/*
 * Turns gzip-compressed bytes into a UTF-8 string through one extension method on byte arrays.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Fenbenix.MeuDelivery.FileManager
{
    public static class ByteExtensions
    {
        public static string Decompress(this byte[] bytes)
        {
            byte[] buffer = new byte[4096];

            using (MemoryStream ms = new MemoryStream(bytes))
            using (MemoryStream decompressed = new MemoryStream())
            {
                using (var gZipStream = new GZipStream(ms, CompressionMode.Decompress))
                {
                    int numRead;
                    // Read returns 0 only at the end of the decompressed data. Until then the loop
                    // copies chunks, and numRead may be smaller than the buffer, so only that many
                    // bytes are written.
                    while ((numRead = gZipStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        decompressed.Write(buffer, 0, numRead);
                    }
                }

                return Encoding.UTF8.GetString(decompressed.ToArray());
            }
        }
    }
}
