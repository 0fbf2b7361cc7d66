/*
 * Handles a member photo upload. UpLoad checks that a file was chosen, that its extension is an
 * accepted image type, and that it decodes to an image between 150 and 300 pixels on each side. An
 * accepted file is saved under a new unique name in the member photo folder given by
 * ResourceConfig. The new name reaches the browser through a startup script that calls onUploaded.
 * Every failure sets lblUploadInfo and returns without saving.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.IO;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.MyCenter.personal
{
    public class uploadphoto : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        // 定义对象
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected System.Web.UI.HtmlControls.HtmlInputFile upFileObj;
        protected Button Button1;
        protected Label lblUploadInfo;
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";

            string fileName = upFileObj.PostedFile.FileName;
            int fileSize = upFileObj.PostedFile.ContentLength;

            //检测上传文件路径 
            if (fileName == "" || fileName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] fileExtName = { "gif", "jpg", "jpeg", "bmp", "png" };
            // The extension is everything after the last dot, lowercased; for example Photo.JPG
            // gives jpg. A name with no dot gives the whole name, since LastIndexOf returns -1 and
            // nothing is removed.
            string baseFileName = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();

            ////检测文件格式 
            if (Array.IndexOf(fileExtName, baseFileName) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            if (baseFileName == "jpg" || baseFileName == "jpeg" || baseFileName == "gif" || baseFileName == "png" || baseFileName == "bmp")
            {
                int minWidth = 150;
                int minHeight = 150;
                int maxWidth = 300;
                int maxHeight = 300;

                System.Drawing.Image image;
                try
                {
                    // Decoding the stream checks the content, not just the name; an
                    // ArgumentException from FromStream means the bytes are not a readable image.
                    image = System.Drawing.Image.FromStream(upFileObj.PostedFile.InputStream);
                }
                catch (ArgumentException)
                {
                    lblUploadInfo.Text = "文件格式错误!";
                    return;
                }
                // Both limits are inclusive: 150 by 300 passes, while 149 or 301 on either side is
                // refused.
                if (image.Width < minWidth || image.Width > maxWidth || image.Height < minHeight || image.Height > maxHeight)
                {
                    this.lblUploadInfo.Text = "图片尺寸不在要求的范围内（尺寸范围要求：" + minWidth + "×" + minHeight + " ~ " + maxWidth + "×" + maxHeight + " px）!";
                    return;
                }
            }

            #region 重命名文件

            // A timestamp plus a GUID without hyphens makes the stored name unique, while the
            // checked extension is kept.
            fileName = System.DateTime.Now.ToString("yyyyMMddhhmmss", System.Globalization.CultureInfo.InvariantCulture) + "_" + Guid.NewGuid().ToString("N") + "." + baseFileName;

            string oldFileName = fileName;

            #endregion

            #region 构建文件的上传目录
            string presentPhyDir;
            string saveFileName;

            try
            {
                presentPhyDir = ResourceConfig.GetMemberPhotoPhyRootFolder();
                string upFilePath = presentPhyDir;

                //fold path
                string folderPath = upFilePath;

                //Check if folder not exit and create
                if (!Directory.Exists(folderPath))
                {
                    // The folder is created on first use so SaveAs does not fail on a missing
                    // directory; any I/O error is shown through the catch below.
                    Directory.CreateDirectory(folderPath);
                }

                saveFileName = folderPath + "\\" + fileName;
                //Save the file in server

                upFileObj.PostedFile.SaveAs(saveFileName);

            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            #endregion

            #region //执行上传操作
            string scriptKey = "onUploaded";
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), scriptKey))
            {
                // The browser learns the new file name through onUploaded, since the file is
                // stored only under that name.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>" + "onUploaded('" + oldFileName + "');" + "</script>");
            }
            #endregion
        }
    }
}
