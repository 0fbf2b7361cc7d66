using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 图片处理：生成缩略图。
    /// </summary>
    public static class PicOpr
    {
        /// <summary>
        /// 把源图按比例缩放到不超过 maxWidth x maxHeight（小图不放大），按扩展名的格式保存到目标文件；
        /// waterMark 非空时写在缩略图左下角。
        /// </summary>
        public static void CreateThumPic(string srcFile, string destFile, int maxWidth, int maxHeight, string extension, string waterMark)
        {
            using (Image source = Image.FromFile(srcFile))
            {
                double scale = Math.Min(1.0, Math.Min((double)maxWidth / source.Width, (double)maxHeight / source.Height));
                int width = Math.Max(1, (int)(source.Width * scale));
                int height = Math.Max(1, (int)(source.Height * scale));
                using (Bitmap thumb = new Bitmap(width, height))
                {
                    using (Graphics g = Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.Clear(Color.White);
                        g.DrawImage(source, 0, 0, width, height);
                        if (!string.IsNullOrEmpty(waterMark))
                        {
                            using (Font font = new Font(FontFamily.GenericSansSerif, 9))
                            {
                                g.DrawString(waterMark, font, Brushes.Gray, 2, height - 16);
                            }
                        }
                    }
                    thumb.Save(destFile, GetFormat(extension));
                }
            }
        }

        private static ImageFormat GetFormat(string extension)
        {
            switch ((extension ?? string.Empty).TrimStart('.').ToLower())
            {
                case "png": return ImageFormat.Png;
                case "gif": return ImageFormat.Gif;
                case "bmp": return ImageFormat.Bmp;
                default: return ImageFormat.Jpeg;
            }
        }
    }
}
