/*
 * Compresses image bytes at a given quality and rotates an image stream.
 */
using System.IO;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface IImageCompressor
    {
        byte[] Compress(byte[] image, int quality);

        byte[] RotateImage(Stream imageStream, string filePath);
    }
}
