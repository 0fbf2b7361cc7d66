/*
 * Makes thumbnails and text or picture watermarks with System.Drawing. Load copies a file into
 * memory so the file is closed at once. Place turns a position code into a top-left point, and
 * Save chooses the output format from the destination's extension. The two watermark methods take
 * ownership of the Image passed in and dispose it. They draw on a new Bitmap copy, which is then
 * saved.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 图片处理：缩略图与水印。水印位置取值：1 左、3 下、5 上、7 右、9 中心（其他值按“下”）。
    /// </summary>
    public static class PicOpr
    {
        private static ImageFormat FormatOf(string ext)
        {
            // Case-insensitive, and a leading dot is ignored, so ".PNG" and "png" match alike;
            // null and unknown extensions give JPEG.
            switch ((ext ?? string.Empty).ToLower().TrimStart('.'))
            {
                case "gif": return ImageFormat.Gif;
                case "png": return ImageFormat.Png;
                case "bmp": return ImageFormat.Bmp;
                default: return ImageFormat.Jpeg;
            }
        }

        /// <summary>
        /// 生成缩略图：按原图比例缩到不超过 width×height（不放大），以扩展名 ext 对应的格式保存到 destFile
        /// </summary>
        public static void CreateThumPic(string srcFile, string destFile, int width, int height, string ext, string mode)
        {
            using (Image src = Load(srcFile))
            {
                // The smaller ratio keeps the aspect ratio, and the cap at 1 stops enlargement.
                // Fitting 800×600 into 200×200 gives min(0.25, 0.333) = 0.25, hence 200×150.
                double scale = Math.Min(1.0, Math.Min((double)width / src.Width, (double)height / src.Height));
                // A zero or negative limit gives a scale of zero or less; Math.Max then still
                // yields a 1-pixel side.
                int w = Math.Max(1, (int)Math.Round(src.Width * scale));
                int h = Math.Max(1, (int)Math.Round(src.Height * scale));
                using (Bitmap thumb = new Bitmap(w, h))
                using (Graphics g = Graphics.FromImage(thumb))
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    // The whole canvas is filled white before drawing, so transparent source
                    // pixels come out white.
                    g.Clear(Color.White);
                    g.DrawImage(src, 0, 0, w, h);
                    using (FileStream fs = File.Create(destFile))
                    {
                        // The format comes from the ext argument, not from destFile's extension as
                        // in Save.
                        thumb.Save(fs, FormatOf(ext));
                    }
                }
            }
        }

        /// <summary>
        /// 读入图片（经文件流读取，文件随即释放）
        /// </summary>
        private static Image Load(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                // The MemoryStream is left open because an Image made by Image.FromStream needs
                // its stream for as long as the image lives.
                MemoryStream ms = new MemoryStream();
                fs.CopyTo(ms);
                ms.Position = 0;
                return Image.FromStream(ms);
            }
        }

        private static Point Place(int position, Size image, Size mark)
        {
            // The default is centred horizontally and 10 px above the bottom edge; position 3 and
            // any unknown value keep it.
            int left = (image.Width - mark.Width) / 2, top = image.Height - mark.Height - 10;
            switch (position)
            {
                case 1: left = 10; top = (image.Height - mark.Height) / 2; break;
                case 5: top = 10; break;
                // For a 400×300 image and a 100×20 mark this gives left 290 and top 140.
                case 7: left = image.Width - mark.Width - 10; top = (image.Height - mark.Height) / 2; break;
                case 9: top = (image.Height - mark.Height) / 2; break;
            }
            // A mark wider or taller than the image is pinned to 0 on that side rather than going
            // negative.
            return new Point(Math.Max(0, left), Math.Max(0, top));
        }

        private static void Save(Image image, string destFile, int quality)
        {
            ImageFormat format = FormatOf(System.IO.Path.GetExtension(destFile));
            // The JPEG encoder is looked up in any case but only used when the destination is
            // JPEG. For other formats quality is ignored.
            ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
            if (format.Equals(ImageFormat.Jpeg) && codec != null)
            {
                EncoderParameters parms = new EncoderParameters(1);
                parms.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                using (FileStream fs = File.Create(destFile))
                {
                    image.Save(fs, codec, parms);
                }
            }
            else
            {
                using (FileStream fs = File.Create(destFile))
                {
                    image.Save(fs, format);
                }
            }
        }

        /// <summary>
        /// 文字水印：在 image 上写 text 后以质量 quality（1~100）保存到 destFile
        /// </summary>
        public static void ImageWaterMarkText(Image image, string destFile, string text, int position, int quality, string fontFamily, int textSize, Color textColor)
        {
            using (image)
            using (Bitmap bmp = new Bitmap(image))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                using (Font font = new Font(fontFamily, textSize, GraphicsUnit.Pixel))
                using (Brush brush = new SolidBrush(textColor))
                {
                    // ToSize truncates the measured size, so centring can be off by under a pixel.
                    SizeF size = g.MeasureString(text, font);
                    g.DrawString(text, font, brush, Place(position, bmp.Size, size.ToSize()));
                }
                Save(bmp, destFile, quality);
            }
        }

        /// <summary>
        /// 图片水印：把 watermarkFile 以透明度 opacity（0~10，10 为不透明）画到 image 上后保存到 destFile
        /// </summary>
        public static void ImageWaterMarkPic(Image image, string destFile, string watermarkFile, int position, int quality, int opacity)
        {
            using (image)
            using (Bitmap bmp = new Bitmap(image))
            using (Image mark = Load(watermarkFile))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                using (ImageAttributes attrs = new ImageAttributes())
                {
                    // Matrix33 scales alpha. Opacity is clamped to 0–10 and divided by 10: 7 gives
                    // 0.7, 15 gives 1.0, and -3 gives 0.
                    ColorMatrix matrix = new ColorMatrix { Matrix33 = Math.Max(0, Math.Min(10, opacity)) / 10f };
                    attrs.SetColorMatrix(matrix);
                    Point p = Place(position, bmp.Size, mark.Size);
                    // The mark is drawn at its own pixel size without scaling, so a mark larger
                    // than the image is clipped at the right or bottom.
                    g.DrawImage(mark, new Rectangle(p, mark.Size), 0, 0, mark.Width, mark.Height, GraphicsUnit.Pixel, attrs);
                }
                Save(bmp, destFile, quality);
            }
        }
    }
}
