/*
 * Re-encodes images as JPEG. Compress decodes the bytes and writes them at the given quality.
 * RotateImage reads a stream, turns the picture upright from the EXIF orientation of the file at
 * filePath, and encodes it at quality 100.
 */
using Android.Graphics;
using DeliverynoteOnGlass.Interfaces;
using System;
using System.IO;
using Debug = System.Diagnostics.Debug;

namespace DeliverynoteOnGlass.Droid
{
    public class ImageCompressor : IImageCompressor
    {
        public byte[] Compress(byte[] image, int quality)
        {
            Bitmap bitmap = BitmapFactory.DecodeByteArray(image, 0, image.Length);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, memoryStream);
                return memoryStream.ToArray();
            }
        }

        public byte[] RotateImage(Stream imageStream, string filePath)
        {
            int rotationAngle = GetImageRotation(filePath);
            // The buffer is sized from the stream's Length, and if decoding or rotating fails the
            // bytes read so far are returned unrotated.
            var bytes = new byte[imageStream.Length];
            try
            {
                imageStream.Read(bytes, 0, (int)imageStream.Length);
                var bitmap = BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
                var matrix = new Matrix();
                matrix.PostRotate(rotationAngle);
                // Copying through the matrix rotates the pixels, and the filter flag smooths them;
                // an angle of 0 gives an unrotated copy.
                var rotatedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                using (var memoryStream = new MemoryStream())
                {
                    rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, memoryStream);
                    return memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                return bytes;
            }
        }

        /// <summary>
        /// Converts the EXIF orientation tag to clockwise degrees; mirrored orientations, a missing
        /// tag or an unreadable file give 0.
        /// </summary>
        public int GetImageRotation(string filePath)
        {
            try
            {
                var exif = new Android.Media.ExifInterface(filePath);
                switch ((Android.Media.Orientation)exif.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, 0))
                {
                    case Android.Media.Orientation.Rotate90:
                        return 90;
                    case Android.Media.Orientation.Rotate180:
                        return 180;
                    case Android.Media.Orientation.Rotate270:
                        return 270;
                    default:
                        return 0;
                }
            }
            catch(Exception)
            {
                return 0;
            }
        }
    }
}
