/*
 * Saves an uploaded image for an ad into a server folder chosen by the type query-string value,
 * then passes the new file name back to the browser. Page_Load reads type on every request. The
 * UpLoad click handler runs later in the same request, so it sees that value when it picks the
 * folder. UpLoad checks that a file was chosen and that its extension is an allowed image type,
 * renames the file to a timestamp and saves it. It then registers a startup script that calls
 * onUploaded with the name and the encoded type. Each failure writes a message to lblUploadInfo
 * and stops instead.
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
    public partial class ad_edit_uploadpic : BasePage_Edit
    {
        private string type;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Read on every request, including the postback that raises UpLoad, so the folder
            // choice below has it.
            type = Request.QueryString["type"];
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
            string[] allowFileExt = { "gif", "jpg", "jpeg", "bmp", "png" };
            // Keeps the text after the last dot, lowercased. For "photo.JPG", LastIndexOf gives 5,
            // Remove(0, 6) leaves "JPG", and that becomes "jpg". With no dot, LastIndexOf gives
            // -1, nothing is removed and the whole lowercased name is compared.
            string fileExt = filePathName.Remove(0, filePathName.LastIndexOf(".") + 1).ToLower();

            if (Array.IndexOf(allowFileExt, fileExt) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }
            // The client's file name is dropped; the stored name is the 14-digit local time plus
            // the checked extension.
            filePathName = System.DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + fileExt;
            newFileName = filePathName;
            try
            {
                string saveFolder = string.Empty;
                // "1" stores into the ad root folder and "2" into the ad background-image folder.
                if (type == "1")
                {
                    saveFolder = ResourceConfig.GetAdPhyRootFolder();
                }
                else if (type == "2")
                {
                    saveFolder = ResourceConfig.GetAdBgImagePhyRootFolder();
                }
                string folderPath = saveFolder + "\\";
                string savePath = folderPath + "\\" + filePathName;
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
                Page.ClientScript.RegisterStartupScript(this.GetType(), "",
                "<script>onUploaded('" + newFileName + "','" + HttpUtility.JavaScriptStringEncode(type) + "');</script>");
            }
        }
    }
}
