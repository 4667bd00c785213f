/*
 * Stand-in for the native DF media engine (see README): an image the player rendered, held as
 * 24-bit RGB rows, and encoded to JPEG on request.
 */
using System;
using System.Globalization;
using System.IO;
using DFEngine;

namespace df_CorePlayer
{
    public unsafe struct ICorePlayerImage
    {
        private IntPtr m_object;

        private ImageObject Object
        {
            get { return NativeObject.From<ImageObject>(m_object); }
        }

        internal static ICorePlayerImage* Create(int width, int height, byte[] pixels)
        {
            return NativeObject.Wrap<ICorePlayerImage>(new ImageObject { Width = width, Height = height, Pixels = pixels });
        }

        public uint Release()
        {
            return Object.Release();
        }

        public int Width
        {
            get { return Object.Width; }
        }

        public int Height
        {
            get { return Object.Height; }
        }

        /// <summary>
        /// Encodes the image as JPEG; quality runs from 0 (smallest) to 1 (best).
        /// </summary>
        public byte[] EncodeJpeg(double quality)
        {
            ImageObject image = Object;
            int scale = (int)System.Math.Round(31.0 - 29.0 * System.Math.Max(0.0, System.Math.Min(1.0, quality)));
            string arguments = string.Format(CultureInfo.InvariantCulture, "-v error -f rawvideo -pix_fmt rgb24 -s {0}x{1} -i pipe:0 -frames:v 1 -q:v {2} -f mjpeg pipe:1", image.Width, image.Height, scale);
            byte[] output;
            string error;
            if (FFmpeg.Run("ffmpeg", arguments, image.Pixels, out output, out error) != 0 || output.Length == 0)
            {
                throw new IOException("JPEG encoding failed: " + error);
            }
            return output;
        }

        /// <summary>
        /// Writes the image as a JPEG file; returns 0 on success.
        /// </summary>
        public int SaveJpeg(string path, double quality)
        {
            try
            {
                File.WriteAllBytes(path, EncodeJpeg(quality));
                return 0;
            }
            catch (IOException)
            {
                return -2147467259;
            }
        }

        private sealed class ImageObject : NativeObject
        {
            internal int Width;
            internal int Height;
            internal byte[] Pixels;
        }
    }
}
