/*
 * Handles a picture upload for a charge item. UpLoad checks the posted file name and its
 * extension, renames the file from the current time, and saves the original under a src folder
 * inside the configured physical root. It then writes three sized copies into the s, m and l
 * folders. Progress and errors are shown in lblUploadInfo. On success, a startup script calls the
 * client function onUploaded with the new name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.goods
{
    /// <summary>
    /// 充值项目管理：更换图片
    /// </summary>
    public partial class chargeitem_edit_uploadpic : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
       protected HtmlForm Form1;
       protected Label lblFormTitle;
       protected HtmlTableRow trEditResult;
       protected Literal litEditResult;
       protected HtmlInputFile upFileObj;
       protected Button Button1;
       protected Label lblUploadInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// 写文件过程
        /// 浏览器端提示信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpLoad(Object sender, EventArgs e)
        {
            // Each later outcome overwrites this text, so it only remains if nothing after it sets
            // a message.
            this.lblUploadInfo.Text = "上传中……";
            String fileName = this.upFileObj.PostedFile.FileName;
            int fileSize = upFileObj.PostedFile.ContentLength;
            // An empty file input posts an empty FileName, and this check stops it before any path
            // work is done.
            if (fileName == "" || fileName == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            String[] permissinFileType = new String[] { "gif", "jpg", "jpeg", "bmp", "png" };
            // Keeps the text after the last dot and lowercases it. For "Photo.Final.JPG",
            // LastIndexOf returns 11 and Remove(0, 12) leaves "JPG", which becomes "jpg". A name
            // with no dot is kept whole and is rejected unless it is itself one of the listed
            // types.
            String fileType = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            // Array.IndexOf compares case-sensitively, which is why the extension is lowercased
            // above.
            int index = Array.IndexOf<String>(permissinFileType, fileType);
            if (index == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }
            // The client's own name is dropped and replaced by 14 digits of local time, to the
            // second, plus the checked extension.
            fileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + fileType;
            // The original and all three copies share this name, so the src, s, m and l folders
            // each hold the same file name.
            String newFileName = fileName;
            // Target sizes passed to PicOpr.CreateThumPic for the s, m and l copies.
            int sPicWidth = 100;
            int sPicHeight = 100;
            int mPicWidth = 301;
            int mPicHeight = 301;
            int lPicWidth = 450;
            int lPicHeight = 450;
            try
            {
                var chargeItemPhyFolder = ResourceConfig.GetChargeItemPhyRootFolder();

                String filesPath = chargeItemPhyFolder + "\\src";
                String filePath = filesPath + "\\" + fileName;
                String filesPath_S = chargeItemPhyFolder + "\\s";
                String filesPath_M = chargeItemPhyFolder + "\\m";
                String filesPath_L = chargeItemPhyFolder + "\\l";
                //缩略图路径
                String newFilePath_S = filesPath_S + "\\" + newFileName;
                String newFilePath_M = filesPath_M + "\\" + newFileName;
                String newFilePath_L = filesPath_L + "\\" + newFileName;

                // Each folder is created when missing, so a new root needs no setup.
                // CreateDirectory also builds any missing parent folders.
                if (!Directory.Exists(filesPath))
                {
                    Directory.CreateDirectory(filesPath);
                }
                if (!Directory.Exists(filesPath_S))
                {
                    Directory.CreateDirectory(filesPath_S);
                }
                if (!Directory.Exists(filesPath_M))
                {
                    Directory.CreateDirectory(filesPath_M);
                }
                if (!Directory.Exists(filesPath_L))
                {
                    Directory.CreateDirectory(filesPath_L);
                }
                // The original is saved first because every CreateThumPic call below is given
                // filePath as its source.
                upFileObj.PostedFile.SaveAs(filePath);
                //生成缩略图
                PicOpr.CreateThumPic(filePath, newFilePath_S, sPicWidth, sPicHeight, fileType, String.Empty);
                PicOpr.CreateThumPic(filePath, newFilePath_M, mPicWidth, mPicHeight, fileType, String.Empty);
                PicOpr.CreateThumPic(filePath, newFilePath_L, lPicWidth, lPicHeight, fileType, String.Empty);
            }
            catch (Exception ex)
            {
                // A failure in the root lookup, folder creation, save or resizing ends here. Files
                // written before the failure are left in place.
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            //父窗口客户端脚本
            String onUploadedScriptName = "onUploaded";
            // On success only, a script is registered that calls onUploaded with the saved name,
            // so the client gets the server-chosen file name.
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), onUploadedScriptName))
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>" + onUploadedScriptName + "('" + newFileName + "');</script>");
            }
        }
    }
}
