using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 图片处理。
    /// </summary>
    public static class PicOpr
    {
        /// <summary>
        /// 按给定宽高（保持比例，不放大）生成缩略图，存为 fileType（.jpg/.png/.gif/.bmp）格式；
        /// 目标目录不存在时建立。mode 为空时等比缩放。
        /// </summary>
        public static void CreateThumPic(string srcFile, string destFile, int width, int height, string fileType, string mode)
        {
            using (Image src = Image.FromFile(srcFile))
            {
                double scale = System.Math.Min(1.0, System.Math.Min((double)width / src.Width, (double)height / src.Height));
                int w = System.Math.Max(1, (int)(src.Width * scale));
                int h = System.Math.Max(1, (int)(src.Height * scale));
                using (Bitmap thumb = new Bitmap(w, h))
                {
                    using (Graphics g = Graphics.FromImage(thumb))
                    {
                        g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        g.Clear(Color.White);
                        g.DrawImage(src, 0, 0, w, h);
                    }
                    string dir = Path.GetDirectoryName(destFile);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    thumb.Save(destFile, FormatOf(fileType));
                }
            }
        }

        private static ImageFormat FormatOf(string fileType)
        {
            switch ((fileType ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "png": return ImageFormat.Png;
                case "gif": return ImageFormat.Gif;
                case "bmp": return ImageFormat.Bmp;
                default: return ImageFormat.Jpeg;
            }
        }
    }
}
