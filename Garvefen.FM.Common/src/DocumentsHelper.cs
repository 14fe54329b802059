/*
 * Compresses and decompresses byte arrays with GZip entirely in memory, and DecompressFile
 * reverses CompressFile.
 */
using System.IO;
using System.IO.Compression;

namespace Garvefen.FM.Common
{
    /// <summary>
    /// Сжатие документов, хранимых на сервере (шаблоны, вложения).
    /// </summary>
    public static class DocumentsHelper
    {
        public static byte[] CompressFile(byte[] content)
        {
            using (MemoryStream result = new MemoryStream())
            {
                // The GZip stream must be disposed before ToArray so that its final block and
                // trailer reach the memory stream.
                using (GZipStream zip = new GZipStream(result, CompressionMode.Compress))
                    zip.Write(content, 0, content.Length);
                return result.ToArray();
            }
        }

        public static byte[] DecompressFile(byte[] content)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(content), CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream())
            {
                // Reads until the compressed data ends, so the decompressed size does not need to
                // be known in advance.
                zip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
