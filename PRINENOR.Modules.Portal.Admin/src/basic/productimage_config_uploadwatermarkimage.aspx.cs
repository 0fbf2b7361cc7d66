/*
 * Saves an uploaded watermark image into the product watermark folder. It always uses the base
 * name "watermark" and keeps the upload's lowercased extension. After saving, it registers a
 * startup script that passes the saved file name to the page's onUploaded function. Three things
 * stop the upload early and set an error in lblUploadInfo without registering the script: an empty
 * file name, an extension outside the allowed list, or an exception while saving.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Config;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class productimage_config_uploadwatermarkimage : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        public void UpLoad(Object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            string url = upFileObj.PostedFile.FileName;
            int uplen = upFileObj.PostedFile.ContentLength;
            if(url=="" || url==null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            string[] strExten = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
            string filename = "watermark";
            // The extension is everything after the last dot, lowercased: "D:\pics\Logo.PNG" gives
            // "png". A name with no dot makes LastIndexOf return -1, so Remove(0, 0) keeps the
            // whole name, and that name then has to match a list entry to pass.
            string urlcode = url.Remove(0, url.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(strExten, urlcode) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }
            // The original file name is discarded, so an upload of "Logo.PNG" is stored as
            // "watermark.png".
            url = filename + "." + urlcode;
            string resultFileName = url;
            try
            {
                string phyFolder = ResourceConfig.GetProductWatermarkImagePhyFolder();
                string tempDir = phyFolder;
                string fileAbsPath = tempDir + "\\" + url;
                // The file named in the current config stays until the settings page saves the new
                // name (productimage_config removes it then), so the config never names a missing image.
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }

                upFileObj.PostedFile.SaveAs(fileAbsPath);
            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }
            string scriptOnUploadedSuc = "onUploaded";
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), scriptOnUploadedSuc))
            {
                // The startup script runs in the browser once the response loads, so the calling
                // page learns the saved name only after SaveAs has succeeded.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + resultFileName + "');</script>");
            }
        }
    }
}
