/*
 * Replaces the site logo with an uploaded image. UpLoad checks that a file was chosen and that its
 * extension is an allowed image type. It then renames any current logo under /images to a
 * timestamped bak_ copy and saves the upload as logo.<ext>. Finally it records that name as
 * SYSTEM_LOGO_FILE and reloads the system configuration. The outcome, or the exception message, is
 * shown in lblUploadInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PRINENOR.Modules.Membershop.WebBase;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.Membershop.basic
{
    public class system_logo_change : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected HtmlInputFile upFileObj;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label lblUploadInfo;

        #region UI事件
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public void UpLoad(object sender, System.EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            string filePath = upFileObj.PostedFile.FileName;

            if (filePath == "" || filePath == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            string[] validFileTypes = { "gif", "jpg", "jpeg", "bmp", "png" };
            // Keeps the text after the last dot, in lower case: "Photo.JPG" gives "jpg". With no
            // dot, LastIndexOf returns -1, so nothing is removed and the whole name is compared
            // against the list.
            string fileExt = filePath.Remove(0, filePath.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(validFileTypes, fileExt) == -1)
            {
                lblUploadInfo.Text = "logo格式无效！";
                return;
            }

            // The saved name keeps only the client file's extension, never its name.
            filePath = "logo." + fileExt;
            try
            {
                string basicPath = this.Server.MapPath("/images");   //上传目录的物理路径  
                string basicPathInstance = basicPath;
                string newFilePathName = basicPathInstance + "\\" + filePath; //拼接上传后的文件路径名  
                string currentLogo = basicPathInstance + "\\" + this.SystemConfig.BizConfigInfo.System_Logo_File;  //原有logo文件  
                // The backup name puts the bak_ prefix and a timestamp in front of the logo file
                // name currently held in the system config.
                string currentLogoBak = basicPathInstance + "\\bak_" + DateTime.Now.ToString("yyyyMMddhhmmss", System.Globalization.CultureInfo.InvariantCulture) + "_" + this.SystemConfig.BizConfigInfo.System_Logo_File;  //原有logo文件备份文件路径  
                if (!System.IO.Directory.Exists(basicPathInstance))
                {
                    System.IO.Directory.CreateDirectory(basicPathInstance);
                }
                // Moving rather than copying keeps the previous image as the bak_ file and frees
                // its name for the new upload.
                if (System.IO.File.Exists(currentLogo))
                {
                    System.IO.File.Move(currentLogo, currentLogoBak);  //备份原有logo文件 
                }
                upFileObj.PostedFile.SaveAs(newFilePathName);  //上传新文件  

                //更新系统配置 
                FX.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_LOGO_FILE", filePath);
                //重载系统配置  
                ReloadSystemConfig();
            }
            catch (System.Exception ex)
            {
                lblUploadInfo.ForeColor = System.Drawing.Color.Red;
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            lblUploadInfo.ForeColor = System.Drawing.Color.Green;
            lblUploadInfo.Text = "系统Logo更换成功，刷新页面即可看到最新Logo，如果发现Logo未变化，请尝试清除浏览器缓存！";
        }
        #endregion
    }
}
