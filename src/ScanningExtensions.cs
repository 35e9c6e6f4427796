/*
 * Converts images between GDI+ Bitmap and WPF BitmapSource or BitmapImage, and decides whether a
 * scanned page is blank. Each IsBlank overload turns a detection level or an integer tolerance
 * into a threshold and compares it with the spread value GetStdDev returns. GetStdDev locks the
 * pixel buffer, as 24-bit pixels when it has fewer bits, walks it row by row with a byte step
 * taken from GetBitsPerPixel, and unlocks it before returning. The conversions pass through an
 * in-memory BMP or JPEG encoding, or through a GDI bitmap handle.
 */
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Drawing;
using System.Windows;
using Belrelor.WPFCalls;
using System;

namespace DocumentScanner
{
    /// <summary>
    /// Extensions to the <see cref="System.Drawing.Bitmap"/> class.
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Checks if the provided image is blank.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static bool IsBlank(this Bitmap bitmap)
        {
            // Uses the Medium level, whose threshold of 750000 equals the integer overload's
            // default tolerance of 750 once scaled.
            return IsBlank(bitmap, BlankDetectionLevels.Medium);
        }

        /// <summary>
        /// Checks if the provided image is blank with the specified blank detection level.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public static bool IsBlank(this Bitmap bitmap, BlankDetectionLevels level)
        {
            // A higher level gives a larger threshold, so more pages count as blank: a page
            // scoring 900000 is blank at High and VeryHigh but not at Medium or below. Any value
            // not listed here, including Medium itself, takes the default branch.
            int threshold;
            switch (level)
            {
                case BlankDetectionLevels.VeryLow:
                    threshold = 250000;
                    break;
                case BlankDetectionLevels.Low:
                    threshold = 500000;
                    break;
                case BlankDetectionLevels.High:
                    threshold = 1000000;
                    break;
                case BlankDetectionLevels.VeryHigh:
                    threshold = 1250000;
                    break;
                default: //Medium
                    threshold = 750000;
                    break;
            }

            double stdDev = bitmap.GetStdDev();
            return stdDev < threshold;
        }

        /// <summary>
        /// Checks if the provided image is blank with the specific threshold
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static bool IsBlank(this Bitmap bitmap, int tolerance = 750)
        {
            var stdDev = bitmap.GetStdDev();
            // The tolerance is scaled by 1000 in int arithmetic, so 750 gives 750000; tolerances
            // above 2147483 no longer fit once scaled.
            return stdDev < tolerance * 1000;
        }

        /// <summary>
        /// Maps the GDI+ pixel format to its bit count; any format not listed returns 1.
        /// </summary>
        internal static byte GetBitsPerPixel(this Bitmap bitmap) 
        {
            byte bitsPerPixel = 1;
            switch (bitmap.PixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                    bitsPerPixel = 1;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                    bitsPerPixel = 4;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                    bitsPerPixel = 8;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
                case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    bitsPerPixel = 16;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    bitsPerPixel = 24;
                    break;
                case System.Drawing.Imaging.PixelFormat.Canonical:
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    bitsPerPixel = 32;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                    bitsPerPixel = 48;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    bitsPerPixel = 64;
                    break;
                default:
                    break;
            }
            return bitsPerPixel;
        }

        /// <summary>
        /// Each pixel's first three bytes are read as blue, green and red and packed into one int
        /// with alpha zero, so values run from 0 for black to 16777215 for white. Every pixel adds
        /// its squared distance from the mean of the pixels read so far, and the result is the
        /// square root of that total over the pixel count. Example: values 0 then 100 give running
        /// means 0 and 50, a total of 2500 and a result of about 35.36. A uniform page gives 0.
        /// </summary>
        public static unsafe double GetStdDev(this Bitmap bitmap)
        {
            double mean = 0;
            double sumOfSquaredDiffs = 0;
            int count = 0;

            double stdDev = 0;

            // Pages of under 24 bits, such as 1-bit and 4-bit scans, are read as 24-bit pixels.
            byte bitsPerPixel = bitmap.GetBitsPerPixel();
            bool underThreeBytes = bitsPerPixel < 24;
            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, underThreeBytes ? System.Drawing.Imaging.PixelFormat.Format24bppRgb : bitmap.PixelFormat);
            int stride = bitmapData.Stride;

            IntPtr scan0 = bitmapData.Scan0;
            // 24 bits, and fewer, give a step of 3 bytes and 32 bits a step of 4, so the fourth
            // byte of a 32-bit pixel is skipped.
            byte bytesPerPixel = (byte)(underThreeBytes ? 3 : bitsPerPixel/8);

            unsafe 
            {
                byte* scan = (byte*)scan0.ToPointer();

                // Rows in the locked buffer are Stride bytes long, which can exceed the pixel
                // bytes; this is the padding skipped after each row. Example: 10 pixels at 3 bytes
                // fill 30 bytes, and a stride of 32 leaves 2.
                int bitmapOffset = stride - (bitmap.Width * bytesPerPixel);

                for (int height = 0; height < bitmap.Height; height++)
                {
                    for (int width = 0; width < bitmap.Width; width++)
                    {
                        count++;
                        byte b = *scan;
                        byte g = *(scan+1);
                        byte r = *(scan+2);

                        int val = Color.FromArgb(0, r, g, b).ToArgb();

                        mean = mean + val;

                        var currentMean = mean / count;
                        sumOfSquaredDiffs += Math.Pow(val - currentMean, 2);

                        stdDev = Math.Sqrt(sumOfSquaredDiffs / count);

                        scan += bytesPerPixel;
                    }

                    scan += bitmapOffset;
                }
            }

            // Another LockBits on this bitmap fails while the lock is held, so it is released
            // before returning.
            bitmap.UnlockBits(bitmapData);

            return stdDev;
        }
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        public static System.Windows.Media.Imaging.BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
        {
            var hBitmap = bitmap.GetHbitmap();
            var sizeOptions = BitmapSizeOptions.FromEmptyOptions();
            // Copies the GDI bitmap handle into a WPF source; Int32Rect.Empty takes the whole
            // image rather than a sub-rectangle.
            var source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, sizeOptions);
            // The source holds its own copy, so the GDI handle is released.
            DeleteObject(hBitmap);
            // Freezing makes the source read-only and usable from threads other than the one that
            // created it.
            source.Freeze();
            return source;
        }

        public static BitmapImage ToBitmapImage(this System.Drawing.Image self, System.Drawing.Imaging.ImageFormat format=null)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                // Without a format the image is encoded as JPEG, which is lossy.
                self.Save(memory, format ?? System.Drawing.Imaging.ImageFormat.Jpeg);
                memory.Seek(0, SeekOrigin.Begin);
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                // OnLoad decodes the whole stream during EndInit, which lets the using block
                // dispose the memory stream before the image is shown.
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.StreamSource = memory;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }
    }

    /// <summary>
    /// Extensions to the <see cref="BitmapSource"/> class.
    /// </summary>
    public static class BitmapSourceExtensions
    {
        /// <summary>
        /// Converts the provided image to a System.Drawing.Bitmap.
        /// </summary>
        /// <param name="bitmapSource"></param>
        /// <returns></returns>
        public static System.Drawing.Bitmap ToBitmap(this BitmapSource bitmapSource)
        {
            System.Drawing.Bitmap bitmap;

            using (MemoryStream outStream = new MemoryStream())
            {
                // The source is encoded as a single-frame BMP, GDI+ reads it back from that stream,
                // and the Bitmap is copied so that it no longer needs the stream.
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapSource));
                enc.Save(outStream);
                using (var decoded = new System.Drawing.Bitmap(outStream))
                    bitmap = new System.Drawing.Bitmap(decoded);
            }

            return bitmap;
        }
    }
}
