/*
 * Reads a stream asynchronously to its end in 16 KB chunks and returns every byte as one array.
 * The input is neither rewound nor disposed, so reading starts at its current position.
 */
using System.IO;
using System.Threading.Tasks;

namespace DeliverynoteOnGlass.Views.Shared
{
    public static class ImageConverter
    {
        public static async Task<byte[]> ReadFully(Stream input)
        {
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                int read;
                // ReadAsync returns 0 only at the end of the stream; a shorter read is copied by
                // its actual count.
                while ((read = await input.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
