/*
 * Saves an uploaded image for an ad zone into the ad-zone resource folder and passes the stored
 * name to the browser's onUploaded function. The UpLoad click handler checks that a file was
 * chosen. It also checks that the extension, the lowercased text after the last dot, is gif, jpg,
 * jpeg, bmp or png. Each failure writes a message to lblUploadInfo and stops.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Utils;
using System.Globalization;
using System.IO;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class adzone_edit_uploadpic : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public void UpLoad(object sender, EventArgs e)
        {
            this.lblUploadInfo.Text = "上传中……";

            string filePathName = this.upFileObj.PostedFile.FileName;
            long fileSize = this.upFileObj.PostedFile.ContentLength;
            string newFileName = string.Empty;
            if (filePathName == "" || filePathName == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            string[] allowFileExt = { "gif", "jpg", "jpeg", "bmp","png" };
            string fileExt = filePathName.Remove(0, filePathName.LastIndexOf(".") + 1).ToLower();

            if (Array.IndexOf(allowFileExt, fileExt) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }
            // The stored name is the 14-digit local time, a 32-character hex GUID and the checked
            // extension, so two uploads in the same second still get different names.
            filePathName = System.DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + Guid.NewGuid().ToString("N") + "." + fileExt;
            newFileName = filePathName;
            try
            {
                string saveFolder = ResourceConfig.GetAdZonePhyRootFolder();
                string folderPath = saveFolder + "\\";
                string savePath = folderPath + "\\" + filePathName;
                // The folder is created on first use, so the first upload does not fail on a
                // missing directory.
                if (!System.IO.Directory.Exists(folderPath))
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                }
                this.upFileObj.PostedFile.SaveAs(savePath);
            }
            catch (Exception ex)
            {
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }
            string clientScriptBlockKey = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), clientScriptBlockKey))
            {
                // Only the new file name is passed; a failed save has already returned, so the
                // script runs only after a successful save.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + newFileName + "');</script>");
            }
        }
    }
}
