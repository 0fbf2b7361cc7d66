/*
 * Handles a server-side form upload of one product image. UpLoad checks the extension, renames the
 * file to a timestamp, saves it under the product root's src folder and makes s, m and l
 * thumbnails with sizes from the portal configuration. When watermarking is on, the medium and
 * large thumbnails are moved into src and redrawn with a text or picture watermark back to their
 * thumbnail paths. The src folder is then deleted. Progress and errors are shown in lblUploadInfo,
 * and on success a startup script passes the new name to the client-side onUploaded function.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Config;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public partial class product_edit_upload_image : BasePage_Edit
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #region 处理表单提交

        /// <summary>
        /// 处理表单 - 上传图片
        /// </summary>
        /// <param name="sender">事件发生对象</param>
        /// <param name="e">事件参数</param>
        public void UpLoad(Object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            string fileName = upFileObj.PostedFile.FileName;
            int fileSize = upFileObj.PostedFile.ContentLength;

            // With no file chosen FileName is empty; the page reports it and stops.
            if (fileName == "" || fileName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            string[] allowFileTypes = { "gif", "jpg", "jpeg", "bmp", "png" };
            // The extension is the text after the last dot, lowercased, e.g. Photo.PNG gives png;
            // with no dot LastIndexOf returns -1, nothing is removed and the whole name is tested.
            string lastName = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            //检验扩展名，不符合条件的退出：
            int fileInArr = Array.IndexOf(allowFileTypes, lastName);
            if (fileInArr == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }
            // The stored name has second precision only, e.g. yyyyMMddHHmmss.png, so two uploads
            // in the same second get the same name and the same paths.
            fileName = DateTime.Now.ToString("yyyyMMddHHmmss",
                System.Globalization.DateTimeFormatInfo.InvariantInfo) + "." + lastName;
            HttpFileCollection files = HttpContext.Current.Request.Files;            
            string newFileName = fileName;

            int sSizeW, sSizeH, mSizeW, mSizeH, lSizeW, lSizeH;
            // Sizes are configured as width×height; a value without the multiplication sign or
            // with non-numbers throws here, before the try, so the error is not shown in
            // lblUploadInfo.
            sSizeW = int.Parse((base.PortalConfig.BizConfigInfo.Product_Image_S_Size).Split('×')[0]);
            sSizeH = int.Parse((base.PortalConfig.BizConfigInfo.Product_Image_S_Size).Split('×')[1]);
            mSizeW = int.Parse((base.PortalConfig.BizConfigInfo.Product_Image_M_Size).Split('×')[0]);
            mSizeH = int.Parse((base.PortalConfig.BizConfigInfo.Product_Image_M_Size).Split('×')[1]);
            lSizeW = int.Parse((base.PortalConfig.BizConfigInfo.Product_Image_L_Size).Split('×')[0]);
            lSizeH = int.Parse((base.PortalConfig.BizConfigInfo.Product_Image_L_Size).Split('×')[1]);

            try
            {
                // 保存原文件
                string phyFolder = ResourceConfig.GetProductPhyRootFolder();
                // src is a working folder: it holds the original and the unwatermarked copies, and
                // it is deleted recursively once the thumbnails are final.
                string phyFolderSrcRootWithFile = phyFolder + "\\src" + "\\" + fileName;
                // 原文件目录
                string srcDir = phyFolder + "/src";
                string sDir = phyFolder + "\\s";
                string mDir = phyFolder + "\\m";
                string lDir = phyFolder + "\\l";
                string sDirFile = sDir + "\\" + newFileName;
                string mDirFile = mDir + "\\" + newFileName;
                string lDirFile = lDir + "\\" + newFileName;
                // 水印文件目录
                string mDirFileWatermark = srcDir + "/watermark_m_" + newFileName;
                string lDirFileWatermark = srcDir + "/watermark_l_" + newFileName;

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


                // Save the original first; all three thumbnails are cut from it.
                upFileObj.PostedFile.SaveAs(phyFolderSrcRootWithFile);

                PicOpr.CreateThumPic(phyFolderSrcRootWithFile, sDirFile,
                    sSizeW, sSizeH, lastName, string.Empty);
                PicOpr.CreateThumPic(phyFolderSrcRootWithFile, mDirFile,
                    mSizeW, mSizeH, lastName, string.Empty);
                PicOpr.CreateThumPic(phyFolderSrcRootWithFile, lDirFile,
                    lSizeW, lSizeH, lastName, string.Empty);


                // 加水印：
                if (base.PortalConfig.BizConfigInfo.Product_Image_Watermark_Enabled)
                {
                    // The plain medium and large thumbnails are moved into src so the watermarked
                    // versions can be written to their original paths under m and l; Move throws
                    // if a file with the target name already exists in src.
                    File.Move(mDirFile, mDirFileWatermark);
                    File.Move(lDirFile, lDirFileWatermark);

                    // Integer division, e.g. 75 becomes 7; used only for the picture watermark.
                    int opacity = int.Parse(base.PortalConfig.BizConfigInfo.Product_Image_Watermark_Opacity) / 10;
                    int imageAlign = 3;
                    string strImageAlign = base.PortalConfig.BizConfigInfo.Product_Image_Watermark_Position;

                    // Codes 1 to 5 map to 5, 1, 7, 3 and 9; anything else keeps the default 3.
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

                    if (base.PortalConfig.BizConfigInfo.Product_Image_Watermark_Type == "1")
                    {
                        string text = base.PortalConfig.BizConfigInfo.Product_Image_Watermark_Text;
                        string fontFamily = base.PortalConfig.BizConfigInfo.Product_Image_Watermark_FontFamily;
                        int fontSize = int.Parse(base.PortalConfig.BizConfigInfo.Product_Image_Watermark_TextSize);
                        System.Drawing.Color color = System.Drawing.ColorTranslator.FromHtml(base.PortalConfig.BizConfigInfo.Product_Image_Watermark_TextColor);

                        // Text watermark: each moved copy is opened from disk and drawn into the m
                        // or l file with the configured text, font, size and colour.
                        PicOpr.ImageWaterMarkText(System.Drawing.Image.FromFile(mDirFileWatermark), mDirFile, text, imageAlign, 100, fontFamily, fontSize, color);
                        PicOpr.ImageWaterMarkText(System.Drawing.Image.FromFile(lDirFileWatermark), lDirFile, text, imageAlign, 100, fontFamily, fontSize, color);
                    }
                    else if (base.PortalConfig.BizConfigInfo.Product_Image_Watermark_Type == "2")
                    {
                        // Picture watermark: the stamp image is found by its configured name in
                        // the watermark image folder.
                        string imgFileName = ResourceConfig.GetProductWatermarkImagePhyFolder() + "\\" + base.PortalConfig.BizConfigInfo.Product_Image_Watermark_SrcImage;

                        PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(mDirFileWatermark), mDirFile, imgFileName, imageAlign, 100, opacity);
                        PicOpr.ImageWaterMarkPic(System.Drawing.Image.FromFile(lDirFileWatermark), lDirFile, imgFileName, imageAlign, 100, opacity);
                    }
                }
                //删除临时原图片文件夹:
                Directory.Delete(srcDir, true);
            }
            catch (Exception ex)
            {
                // Any failure, including the cleanup of src, ends here with the message shown, and
                // no client script is registered.
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }



            string scriptName = "onUploaded";
            // On success, a startup script hands the new file name to the page's onUploaded
            // function.
            if (!Page.ClientScript.IsStartupScriptRegistered(GetType(), scriptName))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "",
                    "<script>onUploaded('" + newFileName + "');</script>");
            }           
        }     
        #endregion
    }
}
