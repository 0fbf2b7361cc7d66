/*
 * Handles an article image upload. It checks that a file was chosen and has a picture extension,
 * renames it to a timestamp plus GUID, and saves the original into a temporary src folder under
 * the article image root. From that original it builds small, medium and large thumbnails in the
 * s, m and l folders, sized from configuration. It can then redraw the medium and large ones with
 * a text or picture watermark. The src folder is removed afterwards, and on success a startup
 * script hands the new file name to the page's client code; any exception in the file work leaves
 * a failure message on the status label instead.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Portal.WebBase;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class article_edit_uploadpic : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public void UpLoad(object sender, EventArgs e)
        {
            // Every early return below replaces this progress text with an error; on success it
            // stays, and the client script reports the result.
            lblUploadInfo.Text = "上传中……";
            string filename = upFileObj.PostedFile.FileName;
            int filelength = upFileObj.PostedFile.ContentLength;

            if (filename == "" || filename == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] extArr = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
            // The extension is everything after the last dot, lowercased: "Photo.JPG" gives "jpg".
            // With no dot, LastIndexOf returns -1, nothing is removed, and the whole name becomes
            // the extension, which passes the check below only if the name is itself one of the
            // listed extensions.
            string ext = filename.Remove(0, filename.LastIndexOf(".") + 1).ToLower();

            // Only the five listed extensions pass, and the check looks at the name alone, not the
            // file content.
            if (Array.IndexOf(extArr, ext) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //改为时间命名
            filename = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + Guid.NewGuid().ToString("N") + "." + ext;
            // The timestamp uses "HH", a 24-hour clock, and a unique suffix, so two uploads within
            // the same second get different names.
            string newfile = filename;

            //生成小、中、大三幅图后，原图将被删除
            int sThumWidth = int.Parse(PortalConfig.BizConfigInfo.Article_Image_S_Size.Split('×')[0]);
            // Each size setting holds a width and a height separated by '×': "200×150" gives width
            // 200 and height 150. A value without '×' throws here, outside the try, so this method
            // does not catch that exception.
            int sThumHeight = int.Parse(PortalConfig.BizConfigInfo.Article_Image_S_Size.Split('×')[1]);
            int mThumWidth = int.Parse(PortalConfig.BizConfigInfo.Article_Image_M_Size.Split('×')[0]);
            int mThumHeight = int.Parse(PortalConfig.BizConfigInfo.Article_Image_M_Size.Split('×')[1]);
            int lThumWidth = int.Parse(PortalConfig.BizConfigInfo.Article_Image_L_Size.Split('×')[0]);
            int lThumHeight = int.Parse(PortalConfig.BizConfigInfo.Article_Image_L_Size.Split('×')[1]);

            try
            {
                // The paths mix '/' and '\' separators; Windows file APIs accept both, so srcFile
                // and the two watermark files all land in the same src folder.
                string resFolder = ResourceConfig.GetArticleImagesPhyRootFolder();
                string srcFolder = resFolder + @"/src";
                string srcFile = srcFolder + @"\" + filename;
                string sFolder = resFolder + "\\s";
                string mFolder = resFolder + "\\m";
                string lFolder = resFolder + "\\l";
                string sNewFile = sFolder + "\\" + newfile;
                string mNewFile = mFolder + "\\" + newfile;
                string lNewFile = lFolder + "\\" + newfile;
                // These intermediate names sit in src, so the final delete of that folder removes
                // them together with the original.
                string mWatermarkFile = srcFolder + "/watermark_m_" + newfile;
                string lWatermarkFile = srcFolder + "/watermark_l_" + newfile;

                // Each of the four folders is created on demand, so the first upload also works on
                // a fresh image root.
                if (!System.IO.Directory.Exists(srcFolder))
                {
                    System.IO.Directory.CreateDirectory(srcFolder);
                }

                if (!System.IO.Directory.Exists(sFolder))
                {
                    System.IO.Directory.CreateDirectory(sFolder);
                }

                if (!System.IO.Directory.Exists(mFolder))
                {
                    System.IO.Directory.CreateDirectory(mFolder);
                }

                if (!System.IO.Directory.Exists(lFolder))
                {
                    System.IO.Directory.CreateDirectory(lFolder);
                }

                //保存原图至src目录
                upFileObj.PostedFile.SaveAs(srcFile);

                //在{s,m,l}目录下生成缩略图
                PicOpr.CreateThumPic(srcFile, sNewFile, sThumWidth, sThumHeight, ext, string.Empty);
                // Every size is rendered from the saved original, and all three share newfile, so
                // one name addresses the image in s, m and l.
                PicOpr.CreateThumPic(srcFile, mNewFile, mThumWidth, mThumHeight, ext, string.Empty);
                PicOpr.CreateThumPic(srcFile, lNewFile, lThumWidth, lThumHeight, ext, string.Empty);

                //生成带有水印的文件
                if (PortalConfig.BizConfigInfo.Article_Image_Watermark_Enabled)
                {
                    //先把缩略图移动到src目录下
                    System.IO.File.Move(mNewFile, mWatermarkFile);
                    // Moving the medium and large thumbnails out of the way frees their final
                    // paths, so the watermark calls below can write the marked image to the path
                    // it had before. The small thumbnail is never watermarked.
                    System.IO.File.Move(lNewFile, lWatermarkFile);

                    // This is integer division of the configured opacity: "75" becomes 7, and any
                    // value below "10" becomes 0.
                    int WatermarkOpacity = int.Parse(PortalConfig.BizConfigInfo.Article_Image_Watermark_Opacity) / 10;
                    int WatermarkPosition = 3;

                    // Maps the configured position "1" to "5" onto the number the watermark
                    // routine takes; any other value keeps the starting 3, the same as "4".
                    switch (PortalConfig.BizConfigInfo.Article_Image_Watermark_Position)
                    {
                        case "1":
                            //上
                            WatermarkPosition = 5;
                            break;
                        case "2":
                            //左
                            WatermarkPosition = 1;
                            break;
                        case "3":
                            //右
                            WatermarkPosition = 7;
                            break;
                        case "4":
                            //下
                            WatermarkPosition = 3;
                            break;
                        case "5":
                            //中心
                            WatermarkPosition = 9;
                            break;
                    }

                    //水印类型:1:文本水印,2.为图片水印
                    if (PortalConfig.BizConfigInfo.Article_Image_Watermark_Type == "1")
                    {
                        string text = PortalConfig.BizConfigInfo.Article_Image_Watermark_Text;
                        string fontFamily = PortalConfig.BizConfigInfo.Article_Image_Watermark_FontFamily;
                        int textSize = int.Parse(PortalConfig.BizConfigInfo.Article_Image_Watermark_TextSize);
                        // FromHtml accepts HTML color notation such as "#FF0000" or a named color.
                        System.Drawing.Color textColor = System.Drawing.ColorTranslator.FromHtml(PortalConfig.BizConfigInfo.Article_Image_Watermark_TextColor);

                        PicOpr.ImageWaterMarkText(System.Drawing.Image.FromFile(mWatermarkFile), mNewFile, text, WatermarkPosition, 100, fontFamily, textSize, textColor);
                        PicOpr.ImageWaterMarkText(System.Drawing.Image.FromFile(lWatermarkFile), lNewFile, text, WatermarkPosition, 100, fontFamily, textSize, textColor);
                    }
                    else
                        if (PortalConfig.BizConfigInfo.Article_Image_Watermark_Type == "2")
                        {
                            // The watermark picture is found by its configured file name inside
                            // the watermark image folder.
                            string imageFile = ResourceConfig.GetArticleWatermarkImagePhyFolder() + @"\" + PortalConfig.BizConfigInfo.Article_Image_Watermark_SrcImage;

                            PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(mWatermarkFile), mNewFile, imageFile, WatermarkPosition, 100, WatermarkOpacity);
                            PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(lWatermarkFile), lNewFile, imageFile, WatermarkPosition, 100, WatermarkOpacity);
                        }
                }

                // Deleting src recursively removes the original upload and both watermark
                // intermediates, leaving only the images in s, m and l.
                System.IO.Directory.Delete(srcFolder, true);
            }
            catch (Exception ex)
            {
                // Returning here skips the startup script, so the client code never receives a
                // file name for a failed upload.
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            ////返回上传情况：通知父窗体，并将文件名传回去
            string csname = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(GetType(), csname))
            {
                // The script passes the bare generated name, without any folder, to the page's
                // onUploaded function.
                Page.ClientScript.RegisterStartupScript(GetType(), "", "<script>onUploaded('" + newfile + "');</script>");
            }
        }
    }
}
