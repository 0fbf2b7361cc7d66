/*
 * Handles a postback that uploads a watermark image for articles. It checks that a file was chosen
 * and that its extension is an accepted image type, then saves it in the article watermark folder
 * as "watermark.<ext>", creating the folder first if needed. Each outcome is reported in
 * lblUploadInfo. Only after a successful save does it register a startup script that calls the
 * client-side onUploaded with the saved file name.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Config.Entity;

using PRINENOR.Modules.Portal.Core.Business.Basic;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// articleimage_config_uploadwatermarkimage 的摘要说明。
    /// </summary>
    public partial class articleimage_config_uploadwatermarkimage : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        #region PageLoad

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion

        #region 上传文件

        public void UpLoad(object sender, System.EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";

            string sFileName = upFileObj.PostedFile.FileName;  // 获取文件名
            int iFileSize = upFileObj.PostedFile.ContentLength; // 获取文件大小

            if (sFileName == "" || sFileName == null)      // 检查是否选择文件
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            else
            {
                string[] validExts = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };

                // Everything after the last dot is taken and lower-cased, so "logo.PNG" gives
                // "png"; a name with no dot makes LastIndexOf return -1 and Remove(0, 0) keeps the
                // whole name, so "photo" is rejected.
                string fileExt = sFileName.Remove(0, sFileName.LastIndexOf(".") + 1).ToLower();
                if (Array.IndexOf(validExts, fileExt) == -1)
                {
                    lblUploadInfo.Text = "文件格式错误!";
                    return;
                }
                else
                {
                    // The posted name is dropped and a fixed name is used, so two uploads with the
                    // same extension go to the same path.
                    sFileName = "watermark" + "." + fileExt;
                }
            }

            // The final name is kept here because the script registered after the save passes it
            // to the client.
            string newFileName = sFileName;

            try
            {
                string imgFsDir = ResourceConfig.GetArticleWatermarkImagePhyFolder();

                string dir = imgFsDir;
                string srcFsPath = dir + "\\" + sFileName;
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                // The file named in the current settings stays until articleimage_config saves the new
                // name, so the settings never name a missing image.
                // 保存新图片文件
                upFileObj.PostedFile.SaveAs(srcFsPath);


            }
            catch (Exception ex)
            {
                // Returning here also skips the script registration, so the main page is not told
                // of a failed upload.
                lblUploadInfo.Text = "上传失败：" + ex.Message;

                return;
            }

            // 调用主页面的 onUploaded(fileName) 客户端脚本方法通知文件成功上传，且将上传的文件名作为参数 fileName 带到主页面
            string startUpScriptKey = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), startUpScriptKey))
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>"
                + "onUploaded('" + newFileName + "');"
                + "</script>");
            }
        }

        #endregion
    }
}
