using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 图片处理：缩略图、文字水印与图片水印。
    /// 水印位置 position 按九宫格：1 左上、2 上中、3 右上、4 左中、5 正中、6 右中、7 左下、8 下中、9 右下。
    /// </summary>
    public static partial class PicOpr
    {
        /// <summary>
        /// 生成缩略图：按比例缩放到不超过 width×height，保存为 destPath
        /// </summary>
        /// <param name="fileExtension">原图扩展名（决定保存格式）</param>
        /// <param name="mode">缩放方式（空时按比例）</param>
        public static void CreateThumPic(string srcPath, string destPath, int width, int height, string fileExtension, string mode)
        {
            using (Image src = Image.FromFile(NativePath(srcPath)))
            {
                double scale = Math.Min(1.0, Math.Min((double)width / src.Width, (double)height / src.Height));
                int w = Math.Max(1, (int)(src.Width * scale));
                int h = Math.Max(1, (int)(src.Height * scale));
                using (Bitmap bmp = new Bitmap(w, h))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.Clear(Color.White);
                    g.DrawImage(src, 0, 0, w, h);
                    Save(bmp, destPath, fileExtension);
                }
            }
        }

        /// <summary>
        /// 在图片上加文字水印后保存为 destPath（image 由本方法释放）
        /// </summary>
        public static void ImageWaterMarkText(Image image, string destPath, string text, int position, int quality, string fontFamily, int fontSize, Color color)
        {
            using (image)
            using (Bitmap bmp = new Bitmap(image))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(string.IsNullOrEmpty(fontFamily) ? "Arial" : fontFamily, fontSize <= 0 ? 12 : fontSize, GraphicsUnit.Pixel))
            using (Brush brush = new SolidBrush(color))
            {
                SizeF size = g.MeasureString(text ?? "", font);
                PointF p = Place(bmp.Width, bmp.Height, size.Width, size.Height, position);
                g.DrawString(text ?? "", font, brush, p);
                Save(bmp, destPath, Path.GetExtension(destPath));
            }
        }

        /// <summary>
        /// 在图片上加图片水印（透明度 transparency 0-10，10 为不透明）后保存为 destPath（image 由本方法释放）
        /// </summary>
        public static void ImageWaterMarkPic(Image image, string destPath, string watermarkFile, int position, int quality, int transparency)
        {
            using (image)
            using (Image mark = Image.FromFile(NativePath(watermarkFile)))
            using (Bitmap bmp = new Bitmap(image))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                if (mark.Width > bmp.Width || mark.Height > bmp.Height)
                    throw new ArgumentException("水印图片大于原图", "width");
                ColorMatrix matrix = new ColorMatrix { Matrix33 = Math.Max(0, Math.Min(10, transparency)) / 10f };
                using (ImageAttributes attributes = new ImageAttributes())
                {
                    attributes.SetColorMatrix(matrix);
                    PointF p = Place(bmp.Width, bmp.Height, mark.Width, mark.Height, position);
                    g.DrawImage(mark, new Rectangle((int)p.X, (int)p.Y, mark.Width, mark.Height), 0, 0, mark.Width, mark.Height, GraphicsUnit.Pixel, attributes);
                }
                Save(bmp, destPath, Path.GetExtension(destPath));
            }
        }

        private static PointF Place(float w, float h, float mw, float mh, int position)
        {
            int col = (Math.Max(1, Math.Min(9, position)) - 1) % 3;
            int row = (Math.Max(1, Math.Min(9, position)) - 1) / 3;
            const float margin = 10f;
            float x = col == 0 ? margin : col == 1 ? (w - mw) / 2 : w - mw - margin;
            float y = row == 0 ? margin : row == 1 ? (h - mh) / 2 : h - mh - margin;
            return new PointF(Math.Max(0, x), Math.Max(0, y));
        }

        /// <summary>
        /// The pages build paths with "\\"; GDI+ takes the path as it is (no IOMAP), so on Unix the separators are turned.
        /// </summary>
        private static string NativePath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }

        private static void Save(Image image, string path, string fileExtension)
        {
            path = NativePath(path);
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string ext = (fileExtension ?? "").TrimStart('.').ToLowerInvariant();
            ImageFormat format = ext == "png" ? ImageFormat.Png : ext == "gif" ? ImageFormat.Gif : ext == "bmp" ? ImageFormat.Bmp : ImageFormat.Jpeg;
            image.Save(path, format);
        }
    }
}
