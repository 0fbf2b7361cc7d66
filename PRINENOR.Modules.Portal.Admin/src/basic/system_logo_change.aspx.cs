/*
 * Replaces the site logo from an uploaded image. UpLoad checks the file extension, names the file
 * "logo.<ext>", moves the logo currently named in config to a timestamped backup, saves the upload
 * in /portal/images, stores the new name under SYSTEM_LOGO_FILE and reloads the config. Every
 * outcome is reported through lblUploadInfo.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Config;        //引入SystemConfig命名空间

using System.Drawing;           //引入Image命名空间
using System.Drawing.Imaging;   //引入ImageAttributes命名空间
using System.IO;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// 系统Logo更换
    /// </summary>
    public partial class system_logo_change : BasePage_Edit
    {
        /// <summary>
        /// Nothing runs on load; all the work happens in UpLoad when the form posts.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpLoad(object sender, System.EventArgs e)
        {
            this.lblUploadInfo.Text = "上传中……";
            string sFilename = this.upFileObj.PostedFile.FileName;
            int nFileSize = this.upFileObj.PostedFile.ContentLength;

            if (sFilename == "" || sFilename == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] arrImgType = { "gif", "jpg", "jpeg", "bmp" ,"png"};
            // The extension is the text after the last dot, lowercased, so "Photo.JPG" gives
            // "jpg". A name with no dot yields the whole name, which fails the list check.
            string strExt = sFilename.Remove(0, sFilename.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(arrImgType, strExt) == -1)
            {
                this.lblUploadInfo.Text = "logo格式无效！";
                return;
            }

            // A fixed name means a new upload with the same extension lands on the same path as
            // the earlier logo.
            sFilename = "logo." + strExt;

            try
            {
                string imgDir = Server.MapPath("/portal/images");
                string imgPath = imgDir;
                string sFilename_down = imgDir + "\\" + sFilename;

                string sFilename_old = imgDir + "\\" + this.PortalConfig.BizConfigInfo.System_Logo_File;

                string sFilename_old_bak = imgDir + "\\" + "bak_" + DateTime.Now.ToString("yyyyMMddhhmmss", System.Globalization.CultureInfo.InvariantCulture) + "_" + this.PortalConfig.BizConfigInfo.System_Logo_File;

                if (!Directory.Exists(imgPath))
                {
                    Directory.CreateDirectory(imgPath);
                }

                // The move runs before SaveAs, so when the old and new names are equal the old
                // file is already out of the way and survives as the bak_ copy.
                if (File.Exists(sFilename_old))
                {
                    File.Move(sFilename_old, sFilename_old_bak);
                }

                this.upFileObj.PostedFile.SaveAs(sFilename_down);

                // The config is updated only after the file has been written, so a failed save
                // never points the setting at a file that is not there.
                SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_LOGO_FILE", sFilename);
                this.ReloadSystemConfig();
            }
            catch (Exception ex)
            {
                this.lblUploadInfo.ForeColor = System.Drawing.Color.Red;
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            this.lblUploadInfo.ForeColor = System.Drawing.Color.Green;
            this.lblUploadInfo.Text = "系统Logo更换成功，刷新页面即可看到最新Logo，如果发现Logo未变化，请尝试清除浏览器缓存！";
        }
    }
}
