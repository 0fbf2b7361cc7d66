/*
 * Takes one uploaded product image, stores it under a timestamp name and makes small, medium and
 * large resized copies under the product image root folder. The medium and large copies can also
 * get a watermark. ProcessRequest sets a UTF-8 plain-text response and calls SaveFile, which does
 * the work in this order: read the shop settings from the application cache, check the extension,
 * build the name, save the source under src, resize it into s, m and l, watermark, then delete the
 * source and temporary files. The caller receives only a small JSON object whose id and fileName
 * both hold the generated name.
 */
using System;
using System.Web;
using System.Drawing;
using System.Globalization;
 
using PRINENOR.FX.Log;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public class product_edit_uploadimage_ashx : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;

            // A preflight OPTIONS request gets an empty response. Response.End raises a thread
            // abort, so SaveFile is never reached for it.
            if (context.Request["REQUEST_METHOD"] == "OPTIONS")
            {
                context.Response.End();
            }
            SaveFile();
        }
        private void SaveFile()
        {
            HttpContext context = HttpContext.Current;

            //首先获取商城配置信息
            PRINENOR.Modules.Shop.Core.Config.SystemConfig bizConfig = (PRINENOR.Modules.Shop.Core.Config.SystemConfig)
                context.Cache["SHOP_BIZCONFIG"];

            // The settings object is shared by all requests through the application cache. After a
            // miss it is loaded and kept with a 20-minute sliding expiration, so steady uploads
            // keep reusing the same instance.
            if (bizConfig == null)
            {
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out bizConfig);
                context.Cache.Insert("SHOP_BIZCONFIG", bizConfig, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            string oldpicname = string.Empty;
            string phyfolder = string.Empty;
            // Every folder below (src, s, m, l) is built under this root, so the root is created
            // first.
            phyfolder = PRINENOR.Modules.Shop.Core.Config.ResourceConfig.GetProductPhyRootFolder();
            HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;

            if (!System.IO.Directory.Exists(phyfolder))
            {
                System.IO.Directory.CreateDirectory(phyfolder);
            }
            //获取上传文件的类型
            string typeName = files[0].ContentType;
            // Only the first posted file is used, and the request must carry one. The content type
            // must contain a '/'. Only a "jpeg" subtype gives a fallback extension; every other
            // type gives an empty one.
            string[] Type = typeName.Split('/');
            string type = Type[1].Equals("jpeg", StringComparison.CurrentCultureIgnoreCase) ? Type[1] : "";
            // A client-supplied "name" supplies only the extension. Without one, a random number
            // plus the content-type extension is used. For a PNG upload this gives a name ending
            // in "." and so an empty extension.
            string paramName = System.Web.HttpContext.Current.Request["name"];
            if (!string.IsNullOrEmpty(paramName))
            {
                oldpicname = paramName;
            }
            else
            {
                oldpicname = new Random(24 * (int)DateTime.Now.Ticks).Next().ToString() + "." + type;
            }

            System.Threading.Thread.Sleep(100);

            // Takes everything after the last dot, e.g. "photo.large.JPG" gives "JPG". A name with
            // no dot keeps the whole name, because LastIndexOf returns -1 and Remove(0, 0) removes
            // nothing.
            string oldfileExtension = oldpicname.Remove(0, oldpicname.LastIndexOf(".") + 1);
            if (!IsImageExtension(oldfileExtension))
            {
                throw new Exception("图片上传失败：不支持的图片类型");
            }
            // The stored name is the current time to the seventh fractional second digit, a
            // 21-digit stamp plus the extension, e.g. a stamp followed by ".png". It is the same
            // name in the src, s, m and l folders.
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmssfffffff", System.Globalization.CultureInfo.InvariantCulture) + "." + oldfileExtension;
            string picname = newFileName;
            // Each size setting is "width×height" split on the multiplication sign, e.g. "120×90"
            // gives width 120 and height 90. A missing sign or a non-numeric part throws here,
            // before anything is written.
            int sThumpicWidth = int.Parse(bizConfig.BizConfigInfo.Product_Image_S_Size.Split('×')[0]);
            int sThumpicHeigth = int.Parse(bizConfig.BizConfigInfo.Product_Image_S_Size.Split('×')[1]);

            int mThumpicWidth = int.Parse(bizConfig.BizConfigInfo.Product_Image_M_Size.Split('×')[0]);
            int mThumpicHeigth = int.Parse(bizConfig.BizConfigInfo.Product_Image_M_Size.Split('×')[1]);


            int lThumpicWidth = int.Parse(bizConfig.BizConfigInfo.Product_Image_L_Size.Split('×')[0]);
            int lThumpicHeigth = int.Parse(bizConfig.BizConfigInfo.Product_Image_L_Size.Split('×')[1]);
            
            try
            {
                string basePhyPath = phyfolder;
                string originalPicPath = basePhyPath + "\\src";
                originalPicPath = originalPicPath + "\\" + newFileName;

                string sThumpicPath = basePhyPath + "\\s";
                string mThumpicPath = basePhyPath + "\\m";
                string lThumpicPath = basePhyPath + "\\l";

                string sThumpicPath_new = sThumpicPath + "\\" + picname;
                string mThumpicPath_new = mThumpicPath + "\\" + picname;
                string lThumpicPath_new = lThumpicPath + "\\" + picname;

                // The temporary watermark sources sit in src next to the original, prefixed so
                // they cannot collide with it. The cleanup at the end deletes them.
                string mThumpicPath_Temp = basePhyPath + "/src" + "/" + "watermark_m_" + picname;
                string lThumpicPath_Temp = basePhyPath + "/src" + "/" + "watermark_l_" + picname;

                if (!System.IO.Directory.Exists(basePhyPath + "\\src"))
                {
                    System.IO.Directory.CreateDirectory(basePhyPath + "\\src");
                }
               
                if (!System.IO.Directory.Exists(sThumpicPath))
                {
                    System.IO.Directory.CreateDirectory(sThumpicPath);
                }
                
                if (!System.IO.Directory.Exists(mThumpicPath))
                {
                    System.IO.Directory.CreateDirectory(mThumpicPath);
                }
               
                if (!System.IO.Directory.Exists(lThumpicPath))
                {
                    System.IO.Directory.CreateDirectory(lThumpicPath);
                }

                try
                {
                    // A failed save is only logged. The thumbnail calls below then read from
                    // originalPicPath.
                    files[0].SaveAs(originalPicPath);
                }
                catch (Exception ex)
                {
                    SystemLog.Error("files[0].SaveAs(originalPicPath)", ex.Message);
                }
               
                //保存缩略图
                PRINENOR.Utils.PicOpr.CreateThumPic(originalPicPath, sThumpicPath_new, sThumpicWidth, sThumpicHeigth, oldfileExtension,string.Empty);
                // All three sizes are resized from the same saved source, using the extension from
                // the client name as the format hint.
                PRINENOR.Utils.PicOpr.CreateThumPic(originalPicPath, mThumpicPath_new, mThumpicWidth, mThumpicHeigth, oldfileExtension, string.Empty);
                PRINENOR.Utils.PicOpr.CreateThumPic(originalPicPath, lThumpicPath_new, lThumpicWidth, lThumpicHeigth, oldfileExtension, string.Empty);
                //获取当前是否启用图片水印
                if (bizConfig.BizConfigInfo.Product_Image_Watermark_Enabled)
                {
                    // The medium and large thumbnails are moved aside to the temporary paths. The
                    // watermark calls then read from the temporary copy and write the result back
                    // to the original thumbnail path. The small thumbnail is never watermarked.
                    string mThumpicPath_Backup = mThumpicPath_new;
                    try
                    {
                        //图片移动
                        System.IO.File.Move(mThumpicPath_new, mThumpicPath_Temp);
                    }
                    catch (Exception ex)
                    {
                        SystemLog.Error("File.Move(mThumpicPath, mThumpicPath_Temp)", ex.Message);
                    }
                    try
                    {
                        System.IO.File.Move(lThumpicPath_new, lThumpicPath_Temp);
                    }
                    catch (Exception ex)
                    {
                        SystemLog.Error("File.Move(lThumpicPath, lThumpicPath_Temp)", ex.Message);
                    }
                        //获取水印配置信息
                    int watermarkTranspancy = int.Parse(bizConfig.BizConfigInfo.Product_Image_Watermark_Opacity) / 10;
                    // Maps the configured position code to the value passed to the watermark
                    // routines: "1"→5, "2"→1, "3"→7, "4"→3, "5"→9. Any other code keeps the
                    // default 3.
                    int watermarkPosition = 3;
                    string watermark_Position = bizConfig.BizConfigInfo.Product_Image_Watermark_Position;
                    if (watermark_Position == "1")
                    {
                        watermarkPosition = 5;
                    }
                    else if (watermark_Position == "2")
                    {
                        watermarkPosition = 1;
                    }
                    else if (watermark_Position == "3")
                    {
                        watermarkPosition = 7;
                    }
                    else if (watermark_Position == "4")
                    {
                        watermarkPosition = 3;
                    }
                    else if (watermark_Position == "5")
                    {
                        watermarkPosition = 9;
                    }
                    //根据网店配置信息该现有图片增加水印
                    if (bizConfig.BizConfigInfo.Product_Image_Watermark_Type == "1")//添加文本水印
                    {
                        //水印文本
                        string copyRightText = bizConfig.BizConfigInfo.Product_Image_Watermark_Text;
                        // The text watermark uses the configured font family, an integer point
                        // size and an HTML color string such as "#FF0000". It passes 100 where the
                        // picture watermark also passes 100, and does not use watermarkTranspancy.
                        string fontFamily = bizConfig.BizConfigInfo.Product_Image_Watermark_FontFamily;
                        int fontSize = int.Parse(bizConfig.BizConfigInfo.Product_Image_Watermark_TextSize);
                        Color color = System.Drawing.ColorTranslator.FromHtml(bizConfig.BizConfigInfo.Product_Image_Watermark_TextColor);

                        PRINENOR.Utils.PicOpr.ImageWaterMarkText(
                                    System.Drawing.Image.FromFile(mThumpicPath_Temp),
                                    mThumpicPath_Backup,
                                    copyRightText,
                                    watermarkPosition,
                                    100,
                                    fontFamily,
                                    fontSize,
                                    color);
                        PRINENOR.Utils.PicOpr.ImageWaterMarkText(
                                     System.Drawing.Image.FromFile(lThumpicPath_Temp),
                                     lThumpicPath_new,
                                     copyRightText,
                                     watermarkPosition,
                                     100,
                                     fontFamily,
                                     fontSize,
                                     color);


                    }
                    else if (bizConfig.BizConfigInfo.Product_Image_Watermark_Type == "2")//添加图片水印
                    {
                        // Opacity is integer-divided by 10 on the line above, e.g. "75" becomes 7.
                        // That value is used only by the picture watermark.
                        string copyRightFile = ResourceConfig.GetProductWatermarkImagePhyFolder() + "\\" + bizConfig.BizConfigInfo.Product_Image_Watermark_SrcImage;
                        PRINENOR.Utils.PicOpr.ImageWaterMarkPic(
                            System.Drawing.Image.FromFile(mThumpicPath_Temp),
                            mThumpicPath_Backup,
                            copyRightFile,
                            watermarkPosition,
                            100,
                            watermarkTranspancy);

                        // Only the large-size picture watermark is guarded here, so a watermark
                        // image bigger than the large thumbnail is logged and skipped. A failure
                        // on the medium size still reaches the outer catch.
                        try
                        {
                            //有时会发生 不存在宽度不能小于或等于零参数名：width 
                            //那是因为 水印图片大小超过 商品图的大小造成的 如果出现这个问题 那么就捕获了就行了
                            PRINENOR.Utils.PicOpr.ImageWaterMarkPic(
                                System.Drawing.Image.FromFile(lThumpicPath_Temp),
                                lThumpicPath_new,
                                copyRightFile,
                                watermarkPosition,
                                100,
                                watermarkTranspancy);
                        }
                        catch (Exception ex)
                        {

                            PRINENOR.FX.Log.SystemLog.Error("PRINENOR.Utils.PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(lThumpicPath_Temp), lThumpicPath, copyRightFile, watermarkPosition, 100, watermarkTranspancy)", ex.Message);
                        }
                    }
                }
                try
                {
                    // The temporary copies exist only when watermarking ran. The source in src is
                    // deleted as well, so only the s, m and l copies remain on disk. A failure in
                    // this block is logged and the upload still succeeds.
                    if (System.IO.File.Exists(lThumpicPath_Temp))
                    {
                        System.IO.File.Delete(lThumpicPath_Temp);
                    }
                    if (System.IO.File.Exists(mThumpicPath_Temp))
                    {
                        System.IO.File.Delete(mThumpicPath_Temp);
                    }
                    //删除源文件
                    if (System.IO.File.Exists(originalPicPath))
                    {
                        System.IO.File.Delete(originalPicPath);
                    }
                }
                catch (Exception ex)
                {
                    SystemLog.Error("product_edit_uploadimage.ashx.cs", "删除源图失败：" + ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Any other failure is logged, then rethrown as a new exception carrying the
                // original message, so no JSON result is written.
                SystemLog.Error("product_edit_uploadimage.ashx.cs", ex.Message);
                throw new Exception("图片上传失败：" + ex.Message);
            }
            // The name is built from digits plus the extension and is concatenated into the JSON
            // without escaping.
            string result = "{\"jsonrpc\" : \"2.0\", \"result\" : null, \"id\" : \"" + picname + "\", \"fileName\" : \"" + picname + "\"}";
            System.Web.HttpContext.Current.Response.Write(result);

        }

        /// <summary>
        /// Accepts an extension when some installed GDI+ image decoder lists "*." plus it in its
        /// semicolon-separated FilenameExtension string, compared case-insensitively. For example,
        /// "jpg" matches a decoder listing "*.JPG;*.JPEG". An empty extension is accepted outright.
        /// </summary>
        private static bool IsImageExtension(string extension)
        {
            if (extension.Length == 0)
            {
                return true;
            }
            foreach (System.Drawing.Imaging.ImageCodecInfo codec in System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders())
            {
                if (string.IsNullOrEmpty(codec.FilenameExtension))
                {
                    continue;
                }
                foreach (string pattern in codec.FilenameExtension.Split(';'))
                {
                    if (string.Equals(pattern.Trim(), "*." + extension, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
