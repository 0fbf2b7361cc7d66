/*
 * Manages the micro-site QR code image in /portal/images. UpLoad checks the chosen file's
 * extension and moves the currently configured image to a timestamped bak_ copy. It then saves the
 * upload as microsite_qrcode_image plus that extension and writes that name to the
 * MICROSITE_QRCODE_IMAGE config item. A request with act=deleteImage instead deletes the
 * configured image, clears the item and redirects to the bare page. After changing the database
 * item, both paths call ReloadSystemConfig so PortalConfig.BizConfigInfo.MicroSite_QRCode_Image
 * follows it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.IO;
using System.Threading;
using System.Globalization;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Config.Entity;

using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Portal.Core.Business.Basic;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// microsite_qrcode_config 的摘要说明。
    /// </summary>
    public partial class microsite_qrcode_config : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        #region PageLoad

        protected void Page_Load(object sender, EventArgs e)
        {
            // 页面表单子操作参数检索
            // -------------------------
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region act不为空的请求

                switch (act)
                {
                    case "deleteImage":
                        DeleteImage();
                        break;
                }

                // Returns after the action; DeleteImage normally leaves the request by redirecting
                // before this point.
                return;

                #endregion
            }
        }

        #endregion

        #region 上传二维码图片

        /// <summary>
        /// 上传文件处理
        /// </summary>
        public void UpLoad(object sender, EventArgs e)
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

                // Takes the extension after the last dot, lowercased, so "QR.Jpg" gives "jpg" and
                // the file is saved as microsite_qrcode_image.jpg.
                string fileExt = sFileName.Remove(0, sFileName.LastIndexOf(".") + 1).ToLower();
                if (Array.IndexOf(validExts, fileExt) == -1)
                {
                    lblUploadInfo.Text = "文件格式无效！";
                    return;
                }
                else
                {
                    sFileName = "microsite_qrcode_image" + "." + fileExt;
                }
            }

            // 保存二维码图片

            try
            {
                string imgFsDir = Server.MapPath("/portal/images");
                string dir = imgFsDir;

                string srcFsPath = dir + "\\" + sFileName;
                string distFsPath = dir + "\\" + PortalConfig.BizConfigInfo.MicroSite_QRCode_Image;
                // The backup name is bak_, a fourteen-digit timestamp, an underscore and the
                // configured name, so each upload's backup gets its own name next to the live
                // image.
                string backupFsName = dir + "\\bak_" + DateTime.Now.ToString("yyyyMMddhhmmss", CultureInfo.InvariantCulture) + "_" + PortalConfig.BizConfigInfo.MicroSite_QRCode_Image;

                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

                // 首先创建一个原先图片文件的备份
                if (File.Exists(distFsPath))
                    System.IO.File.Move(distFsPath, backupFsName);
                
                // 保存新图片文件
                upFileObj.PostedFile.SaveAs(srcFsPath);

                // The config item is written only after SaveAs succeeds, so a failed save leaves
                // the stored name as it was.
                SystemConfig.BizConfig.UpdateConfigItemToDB("MICROSITE_QRCODE_IMAGE", sFileName);

                ReloadSystemConfig();
            }

            catch (Exception ex)
            {
                lblUploadInfo.ForeColor = System.Drawing.Color.Red;
                lblUploadInfo.Text = "上传失败：" + ex.Message;

                return;
            }

            lblUploadInfo.ForeColor = System.Drawing.Color.Green;
            lblUploadInfo.Text = "二维码设置成功，刷新页面即可看到最新二维码图片！";
        }

        #endregion

        #region 删除图片

        private void DeleteImage()
        {
            try
            {
                // This inner catch swallows any error while locating or deleting the file, so the
                // redirect below still runs. The config item is cleared only when a file actually
                // existed.
                try
                {
                    string imageSrcRelativePath = PortalConfig.BizConfigInfo.MicroSite_QRCode_Image;
                    imageSrcRelativePath = "/portal/images/" + imageSrcRelativePath ;

                    string imageSrcFsPath = Server.MapPath(imageSrcRelativePath);

                    if (System.IO.File.Exists(imageSrcFsPath))
                    {
                        System.IO.File.Delete(imageSrcFsPath);

                        SystemConfig.BizConfig.UpdateConfigItemToDB("MICROSITE_QRCODE_IMAGE", string.Empty);

                        ReloadSystemConfig();
                    }
                }
                catch { }

                // Redirecting to the path without its query string drops act=deleteImage, so a
                // refresh does not repeat the delete. The true argument ends the response by
                // raising ThreadAbortException, which the next catch ignores so it is not reported
                // as a failure.
                Response.Redirect(Request.CurrentExecutionFilePath, true);
            }
            catch (ThreadAbortException) { }
            catch (Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        #endregion
    }
}
