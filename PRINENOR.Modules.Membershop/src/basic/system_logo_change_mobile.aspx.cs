/*
 * Replaces the mobile logo image. UpLoad checks that a file was chosen and has an image extension,
 * and it renames the upload to logo plus that extension. It moves the currently configured logo in
 * /images/mobile to a time-stamped bak_ copy, saves the upload, and stores the new file name in
 * the SYSTEM_LOGO_FILE config item. It then reloads the cached system configuration so the new
 * logo takes effect. Progress, errors and success are all reported in lblUploadInfo.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;


namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    ///功能：上传system_Logo
    /// </summary>
    public partial class system_logo_change_mobile : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        //完成开始上传的功能
        public void UpLoad(object sender, System.EventArgs e)
        {
            this.lblUploadInfo.Text = "上传中……";

            string strFileName = this.upFileObj.PostedFile.FileName;
            int pFileLength = this.upFileObj.PostedFile.ContentLength;

            //判断空或是否是合法格式（列如可以判断是图片类型：BMP GIF JPG PNG等）
            if (strFileName == "" || strFileName == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] fileFilter = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };//允许上传的文件类型

            // The extension is the lower-cased text after the last dot, e.g. "Top.PNG" gives
            // "png"; a name without a dot keeps its whole text and fails the filter.
            string pExtension = strFileName.Remove(0, strFileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(fileFilter, pExtension) == -1)
            {
                this.lblUploadInfo.Text = "logo格式无效！";
                return;
            }

            // The stored name depends only on the extension, so a PNG upload is always saved as
            // logo.png whatever the client called it.
            strFileName = "logo." + pExtension;

            #region 判断资源目录是否存在  则新建目录
            try
            {                
                string strUploadDirPhyPath = Server.MapPath("/images/mobile");

                string pUploadDirPhyPath = strUploadDirPhyPath;

                //移动文件
                string strTargetFilePhyPath = pUploadDirPhyPath + "\\" + strFileName;

                string strOldFile = pUploadDirPhyPath + "\\" + this.SystemConfig.BizConfigInfo.System_Logo_File;
                // The backup keeps the old configured name behind a bak_ and timestamp prefix, so
                // earlier logos are preserved next to the new one.
                string strBackupFile = pUploadDirPhyPath + "\\" + "bak_" + System.DateTime.Now.ToString("yyyyMMddhhmmss", System.Globalization.CultureInfo.InvariantCulture) + "_" + this.SystemConfig.BizConfigInfo.System_Logo_File;
                if (!System.IO.Directory.Exists(pUploadDirPhyPath))
                {
                    System.IO.Directory.CreateDirectory(pUploadDirPhyPath);
                }
                // The old logo is moved away before saving, which frees its path when the new file
                // has the same name.
                if (System.IO.File.Exists(strOldFile))
                {
                    System.IO.File.Move(strOldFile, strBackupFile);
                }
                
                //将logo写到该文件夹
                upFileObj.PostedFile.SaveAs(strTargetFilePhyPath);

                // The config is updated only after the file is saved, and ReloadSystemConfig runs
                // after that so the reloaded settings carry the new name.
                FX.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_LOGO_FILE", strFileName);

                //清空全局缓冲
                base.ReloadSystemConfig();

            }
            catch (Exception ex)
            {
                // Any failure in creating the folder, the backup, the save or the config update
                // ends the upload with this message.
                this.lblUploadInfo.ForeColor = System.Drawing.Color.Red;
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }
            #endregion

            this.lblUploadInfo.ForeColor = System.Drawing.Color.Green;
            this.lblUploadInfo.Text = "系统Logo更换成功，刷新页面即可看到最新Logo，如果发现Logo未变化，请尝试清除浏览器缓存！";
        }
    }
}
