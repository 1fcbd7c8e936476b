/*
 * Resizes a bitmap to fit inside a width-by-height box while keeping its aspect ratio, draws it
 * onto a new bitmap at the given DPI, optionally with bicubic interpolation, and saves that bitmap
 * to savePath in the given format.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace WelvaTia.V3.Utils
{
    public static class ExtensionHelper
    {
        public enum ThumbType
        {
            /// <summary>
            /// 按比例缩放到给定的宽高之内
            /// </summary>
            Scale
        }

        /// <summary>
        /// 按给定大小另存图片
        /// </summary>
        public static void MakeThumbnail(this Bitmap img, string savePath, ThumbType type, int width, int height, ImageFormat format, bool highQuality, int dpi)
        {
            // The smaller of the two ratios satisfies both limits: a 400x200 image into 100x100
            // gives min(0.25, 0.5) = 0.25, so 100x50.
            double ratio = System.Math.Min((double)width / img.Width, (double)height / img.Height);
            // Truncation can yield 0 for a very thin image, and Bitmap rejects a zero side, so
            // each side is kept at least 1.
            using (Bitmap thumb = new Bitmap(System.Math.Max(1, (int)(img.Width * ratio)), System.Math.Max(1, (int)(img.Height * ratio))))
            {
                thumb.SetResolution(dpi, dpi);
                using (Graphics g = Graphics.FromImage(thumb))
                {
                    if (highQuality)
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.SmoothingMode = SmoothingMode.HighQuality;
                    }
                    g.DrawImage(img, 0, 0, thumb.Width, thumb.Height);
                }
                thumb.Save(savePath, format);
            }
        }
    }
}
