/*
 * Hides a string in the lowest bits of a bitmap's red, green and blue channels and reads it back.
 * Each character contributes eight bits, least significant first, written in pixel order across R,
 * G and B. Eight zero bits after the text mark the end. The reader collects bits in the same
 * order, reverses each group of eight and stops at a zero byte, so only the low eight bits of each
 * character survive a round trip.
 */
using SkiaSharp;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace DeliverynoteOnGlass.Extensions
{
    public static class SteganographyHelper
    {
        /// <summary>
        /// Hiding applies while characters remain. Filling_With_Zeros applies once the text is used
        /// up, while the eight terminator bits are written.
        /// </summary>
        public enum State
        {
            Hiding,
            Filling_With_Zeros
        };

        /// <summary>
        /// Changes the bitmap in place and returns the same instance. Each written pixel gets new
        /// low bits in R, G and B, and it also becomes fully opaque because SKColor is built from
        /// RGB alone. Pixels after the message are left untouched. If the pixels run out first, the
        /// loop ends without writing a terminator.
        /// </summary>
        public static SKBitmap AddHiddenText(this SKBitmap bmp, string text)
        {
            State st = State.Hiding;
            int bit, symbol = 0;
            int charIndex = 0;
            long lastBitPos = 0;
            int msge_end = 0;
            int R = 0, G = 0, B = 0;

            for (int h = 0; h < bmp.Height; h++)
            {
                for (int w = 0; w < bmp.Width; w++)
                {
                    SKColor pixel = bmp.GetPixel(w, h);

                    // The low bits are cleared first. In fill mode nothing is added back, which is
                    // how the terminator's zero bits get written.
                    R = pixel.Red - pixel.Red % 2;
                    G = pixel.Green - pixel.Green % 2;
                    B = pixel.Blue - pixel.Blue % 2;

                    for (int n = 0; n < 3; n++)
                    {
                        // At each byte boundary, the code either loads the next character or stops
                        // once eight zero bits have been written.
                        if (lastBitPos % 8 == 0)
                        {
                            if (st == State.Filling_With_Zeros && msge_end == 8)
                            {
                                // A pixel is normally written only after its blue bit, so if the
                                // last terminator bit landed in red or green the pixel is flushed
                                // here. For example, text "A" ends after bit 15; 15 % 3 = 0 is
                                // red, so this pixel is set with the G and B low bits cleared.
                                if ((lastBitPos - 1) % 3 < 2)
                                {
                                    bmp.SetPixel(w, h, new SKColor((byte)R, (byte)G, (byte)B));
                                }
                                return bmp;
                            }
                            if (charIndex >= text.Length)
                            {
                                st = State.Filling_With_Zeros;
                            }
                            else
                            {
                                // Only the low eight bits are hidden; higher bits of a character
                                // are lost when the next character replaces symbol.
                                symbol = text[charIndex++];
                            }
                        }

                        // lastBitPos % 3 always equals n here, because three bits are consumed per
                        // pixel.
                        switch (lastBitPos % 3)
                        {
                            case 0:
                                {
                                    if (st == State.Hiding)
                                    {
                                        bit = symbol % 2;
                                        R += bit;

                                        symbol = symbol / 2;
                                    }
                                    break;
                                }
                            case 1:
                                {
                                    if (st == State.Hiding)
                                    {
                                        bit = symbol % 2;
                                        G += bit;

                                        symbol = symbol / 2;
                                    }
                                    break;
                                }
                            case 2:
                                {
                                    if (st == State.Hiding)
                                    {
                                        bit = symbol % 2;
                                        B += bit;

                                        symbol = symbol / 2;
                                    }
                                    bmp.SetPixel(w, h, new SKColor((byte)R, (byte)G, (byte)B));
                                    break;
                                }
                        }
                        lastBitPos++;
                        if (st == State.Filling_With_Zeros)
                        {
                            msge_end++;
                        }
                    }
                }
            }
            return bmp;
        }

        public static string ReadHiddenText(this byte[] imageAsArray)
        {
            if (imageAsArray == null)
            {
                imageAsArray = new byte[0];
            }

            // The array is pinned so its address stays fixed while SKData and the decoder read it.
            // It is freed in finally, even on an early return or an exception.
            GCHandle pimage = GCHandle.Alloc(imageAsArray, GCHandleType.Pinned);
            try
            {
                using (SKData data = SKData.Create(pimage.AddrOfPinnedObject(), imageAsArray.Length))
                using (SKCodec codec = SKCodec.Create(data))
                {
                    // Bytes that no codec recognises as an image yield an empty string.
                    if (codec == null)
                    {
                        return string.Empty;
                    }

                    using (SKBitmap bmp = SKBitmap.Decode(codec))
                    {
                        return ReadHiddenText(bmp);
                    }
                }
            }
            finally
            {
                pimage.Free();
            }
        }

        public static string ReadHiddenText(this SKBitmap bmp)
        {
            // symbol is never cleared. Each new bit shifts the older ones up, and ReverseBits
            // reads only the lowest eight, so earlier characters drop out.
            int cur_bit = 0, symbol = 0;
            string text = "";

            for (int h = 0; h < bmp.Height; h++)
            {
                for (int w = 0; w < bmp.Width; w++)
                {
                    SKColor pixel = bmp.GetPixel(w, h);
                    for (int n = 0; n < 3; n++)
                    {
                        switch (cur_bit % 3)
                        {
                            case 0:
                                {
                                    symbol = symbol * 2 + pixel.Red % 2;
                                    break;
                                }
                            case 1:
                                {
                                    symbol = symbol * 2 + pixel.Green % 2;
                                    break;
                                }
                            case 2:
                                {
                                    symbol = symbol * 2 + pixel.Blue % 2;
                                    break;
                                }
                        }
                        cur_bit++;
                        if (cur_bit % 8 == 0)
                        {
                            // Bits were hidden least significant first but are accumulated most
                            // significant first, so they are mirrored here. A zero byte is the
                            // terminator.
                            symbol = ReverseBits(symbol);
                            if (symbol == 0)
                            {
                                return text;
                            }

                            char sym = (char)symbol;
                            text = text + sym;
                        }
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// Mirrors the lowest eight bits of n and ignores the rest; for example, 6 (00000110)
        /// becomes 96 (01100000).
        /// </summary>
        public static int ReverseBits(int n)
        {
            int rev = 0;

            for (int i = 0; i < 8; i++)
            {
                rev = (rev * 2) + n % 2;
                n /= 2;
            }

            return rev;
        }
    }
}
