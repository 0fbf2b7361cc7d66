/*
 * Takes an image posted to an HTTP handler and stores it as a product image under a temporary
 * product root. A cross-origin preflight request is ended at once, and any other request goes to
 * SaveFile. The portal configuration is read from the application cache, loading and caching it on
 * a miss, to get three thumbnail sizes and the watermark settings. The original is saved in src,
 * an optional watermarked copy is made beside it, and then s, m and l thumbnails are produced. The
 * watermark copy is then removed and a JSON reply naming the stored file is written.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using PRINENOR.Modules.Portal.WebBase;
using System.Text;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Admin.commodity.image_upload
{
    /// <summary>
    /// upload1 的摘要说明
    /// </summary>
    public class upload : IHttpHandler
    {
        /// <summary>
        /// Set to product at the start of every request, which is the only value SaveFile acts on;
        /// it lives on the instance, so each request needs its own handler object (see IsReusable).
        /// </summary>
        private string bizType;        

        public void ProcessRequest(HttpContext context)
        {

            bizType = "product";


            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = Encoding.UTF8;

            //为了支持IOS的访问，需要进行跨源的处理：
            if (context.Request["REQUEST_METHOD"] == "OPTIONS")
            {
                // For an OPTIONS preflight, Response.End stops the request here, so SaveFile never
                // runs and the reply body is empty.
                context.Response.End();
            }

            SaveFile();
        }

        private void SaveFile()
        {
            HttpContext ctx = HttpContext.Current;

            // Shared across requests under the key PORTAL_BIZCONFIG with a 20-minute sliding
            // expiry; on a miss it is loaded by reference and put back in the cache.
            SystemConfig bizConfig = (SystemConfig)ctx.Cache["PORTAL_BIZCONFIG"];
            if (bizConfig == null)
            {
                SystemConfig.Load(ref bizConfig);
                ctx.Cache.Insert("PORTAL_BIZCONFIG", bizConfig, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                    TimeSpan.FromMinutes(20));
            }


            string fileName = string.Empty;


            string phyFolder = string.Empty;
            phyFolder = ResourceConfig.GetProductTempPhyRootFolder();


            HttpFileCollection files = HttpContext.Current.Request.Files;//判断是否上传的成功原文件

            if (!Directory.Exists(phyFolder))
            {
                Directory.CreateDirectory(phyFolder);
            }

            // Only the first posted file is handled; the subtype after the slash becomes the
            // default extension, e.g. image/png gives png, and a content type without a slash
            // makes the index fail.
            var fileTypeInfo = files[0].ContentType;
            var fileType = fileTypeInfo.Split(new char[] { '/' })[1];

            // A jpeg subtype is blanked, so a generated name for a JPEG ends in a bare dot.
            fileType = fileType.Equals("jpeg", StringComparison.CurrentCultureIgnoreCase) ? "" : fileType;
            // A client-supplied name field wins over the generated name; later only its extension
            // is kept.
            var postFileName = HttpContext.Current.Request["name"];


            if (!string.IsNullOrEmpty(postFileName))
            {
                fileName = postFileName;
            }
            else
            {
                // Fallback name: a random number seeded from the current tick count, plus the
                // content-type extension.
                Random ran = new Random(24 * (int)DateTime.Now.Ticks);//24为随机种子,自己更改     
                fileName = ran.Next().ToString() + "." + fileType;
            }

            System.Threading.Thread.Sleep(100);

            var extension = fileName.Split(new Char[] { '.' }).Last();
            string[] allowFileTypes = { "gif", "jpg", "jpeg", "bmp", "png" };
            // The extension is whatever follows the last dot, compared lowercased against the
            // allow list; an empty extension skips the test, and a name with no dot is treated as
            // all extension, e.g. photo is rejected.
            if (extension.Length > 0 && !allowFileTypes.Contains(extension.ToLower()))
            {
                throw new Exception("文件格式错误!");
            }
            // The stored name is the local time down to seven fractional-second digits (21 digits)
            // plus the kept extension, so the client's own name never reaches the disk.
            var newFileName = DateTime.Now.ToString("yyyyMMddHHmmssfffffff",
                System.Globalization.DateTimeFormatInfo.InvariantInfo) + "." + extension;


            string newFileNameS = newFileName;


            if (bizType == "product")
            {
                int sSizeW, sSizeH, mSizeW, mSizeH, lSizeW, lSizeH;
                // Each size is configured as width×height and split on the multiplication sign,
                // e.g. 100×80 gives width 100 and height 80; a missing or non-numeric part throws
                // before anything is saved.
                sSizeW = int.Parse((bizConfig.BizConfigInfo.Product_Image_S_Size).Split('×')[0]);
                sSizeH = int.Parse((bizConfig.BizConfigInfo.Product_Image_S_Size).Split('×')[1]);
                mSizeW = int.Parse((bizConfig.BizConfigInfo.Product_Image_M_Size).Split('×')[0]);
                mSizeH = int.Parse((bizConfig.BizConfigInfo.Product_Image_M_Size).Split('×')[1]);
                lSizeW = int.Parse((bizConfig.BizConfigInfo.Product_Image_L_Size).Split('×')[0]);
                lSizeH = int.Parse((bizConfig.BizConfigInfo.Product_Image_L_Size).Split('×')[1]);

                try
                {  // 保存原文件

                    // All paths sit under the temp root: src holds the original and the temporary
                    // watermark_ copy, while s, m and l hold the thumbnails under one shared name.
                    string phyFolderSrcRootWithFile = phyFolder + "\\src" + "\\" + newFileName;
                    // 原文件目录
                    string srcDir = phyFolder + "\\src";
                    string sDir = phyFolder + "\\s";
                    string mDir = phyFolder + "\\m";
                    string lDir = phyFolder + "\\l";
                    string sDirFile = sDir + "\\" + newFileNameS;
                    string mDirFile = mDir + "\\" + newFileNameS;
                    string lDirFile = lDir + "\\" + newFileNameS;
                    // 水印文件目录
                    string mDirFileWatermark = srcDir + "\\watermark_" + newFileName;

                    if (!Directory.Exists(srcDir))
                    {
                        Directory.CreateDirectory(srcDir);
                    }
                    if (!Directory.Exists(sDir))
                    {
                        Directory.CreateDirectory(sDir);
                    }
                    if (!Directory.Exists(mDir))
                    {
                        Directory.CreateDirectory(mDir);
                    }
                    if (!Directory.Exists(lDir))
                    {
                        Directory.CreateDirectory(lDir);
                    }


                    // The original must be on disk before any thumbnail is made, since the small
                    // one is always cut from this file.
                    files[0].SaveAs(phyFolderSrcRootWithFile);

                    #region  加水印

                    if (bizConfig.BizConfigInfo.Product_Image_Watermark_Enabled)
                    {
                        // Integer division, e.g. a configured 75 becomes 7; it is passed only to
                        // the picture watermark.
                        int opacity = int.Parse(bizConfig.BizConfigInfo.Product_Image_Watermark_Opacity) / 10;
                        int imageAlign = 3;
                        string strImageAlign = bizConfig.BizConfigInfo.Product_Image_Watermark_Position;

                        // Position codes 1 to 5 map to 5, 1, 7, 3 and 9; any other value keeps 3.
                        if (strImageAlign == "1")
                        {
                            imageAlign = 5;
                        }
                        else if (strImageAlign == "2")
                        {
                            imageAlign = 1;
                        }
                        else if (strImageAlign == "3")
                        {
                            imageAlign = 7;
                        }
                        else if (strImageAlign == "4")
                        {
                            imageAlign = 3;
                        }
                        else if (strImageAlign == "5")
                        {
                            imageAlign = 9;
                        }

                        // Type 1 stamps text and type 2 stamps a picture from the watermark image
                        // folder.
                        if (bizConfig.BizConfigInfo.Product_Image_Watermark_Type == "1")
                        {
                            string text = bizConfig.BizConfigInfo.Product_Image_Watermark_Text;
                            string fontFamily = bizConfig.BizConfigInfo.Product_Image_Watermark_FontFamily;
                            int fontSize = int.Parse(bizConfig.BizConfigInfo.Product_Image_Watermark_TextSize);
                            System.Drawing.Color color =
                                System.Drawing.ColorTranslator.FromHtml(
                                    bizConfig.BizConfigInfo.Product_Image_Watermark_TextColor);


                            // The watermark is drawn on an image decoded from the upload stream,
                            // not from the saved original, and written to the watermark_ path in
                            // src.
                            var picToWaterMark = System.Drawing.Image.FromStream(files[0].InputStream);
                            PicOpr.ImageWaterMarkText(picToWaterMark, mDirFileWatermark, text,
                                imageAlign, 100, fontFamily, fontSize, color);
                        }
                        else if (bizConfig.BizConfigInfo.Product_Image_Watermark_Type == "2")
                        {
                            string imgFileName = ResourceConfig.GetProductWatermarkImagePhyFolder() + "\\" +
                                                 bizConfig.BizConfigInfo.Product_Image_Watermark_SrcImage;

                            var picToWaterMark = System.Drawing.Image.FromStream(files[0].InputStream);
                            PicOpr.ImageWaterMarkPic(picToWaterMark, mDirFileWatermark, imgFileName,
                                imageAlign, 100, opacity);
                        }
                    }

                    #endregion

                    // The small thumbnail is taken from the plain original before the source path
                    // is switched.
                    PicOpr.CreateThumPic(phyFolderSrcRootWithFile, sDirFile,
                        sSizeW, sSizeH, extension, string.Empty);

                    if (bizConfig.BizConfigInfo.Product_Image_Watermark_Enabled)
                    {
                        // From here the medium and large thumbnails are cut from the watermarked
                        // copy rather than the original.
                        phyFolderSrcRootWithFile = mDirFileWatermark;
                    }
                    PicOpr.CreateThumPic(phyFolderSrcRootWithFile, mDirFile,
                        mSizeW, mSizeH, extension, string.Empty);

                    PicOpr.CreateThumPic(phyFolderSrcRootWithFile, lDirFile,
                        lSizeW, lSizeH, extension, string.Empty);

                    // Removing the temporary watermark copy is best effort: any error is swallowed
                    // so a finished upload is still reported, and the original in src is kept.
                    try
                    {
                        if (System.IO.File.Exists(mDirFileWatermark))
                        {
                            System.IO.File.Delete(mDirFileWatermark);
                        }
                    }
                    catch
                    {
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while saving, watermarking or resizing is rethrown with the
                    // upload-failed prefix and the inner message, so no JSON reply is written.
                    throw new Exception("图片上传失败：" + ex.Message);

                }
            }

            // Hand-built JSON-RPC 2.0 style reply; id and fileName both carry the stored name,
            // which is also the file name under s, m and l.
            string returnStr = "{\"jsonrpc\" : \"2.0\", \"result\" : null, \"id\" : \"" + newFileName + "\", \"fileName\" : \"" + newFileName + "\"}";
            HttpContext.Current.Response.Write(returnStr);
        }



        /// <summary>
        /// False, so ASP.NET creates a handler per request and the bizType field is never shared
        /// between requests.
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
