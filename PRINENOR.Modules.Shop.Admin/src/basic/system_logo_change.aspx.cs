/*
 * Replaces the shop logo with an uploaded image. UpLoad checks the file's extension against a
 * fixed list and renames the file to logo plus that extension. It moves any current logo file
 * aside under a timestamped bak_ name, saves the upload into /shop/images, records the new name
 * under SYSTEM_LOGO_FILE and reloads the system config, reporting each outcome through
 * lblUploadInfo.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Config;
using System.Globalization;

namespace PRINENOR.Modules.Shop.Admin.basic
{
    /// <summary>
    /// 更换系统Logo
    /// </summary>
    public partial class system_logo_change : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            string fullName = upFileObj.PostedFile.FileName;//获取完整文件名(包括路径)
            int fileSize = upFileObj.PostedFile.ContentLength;//获取文件大小，以btye为单位
            if (fullName == "" || fullName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
            }
            else
            {
                string[] allowFileTypes = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
                // Takes the text after the last dot, so C:\pics\Brand.PNG gives png. A name with
                // no dot gives LastIndexOf -1, nothing is removed, and the whole lowercased name
                // is compared.
                string fileType = fullName.Remove(0, fullName.LastIndexOf(".") + 1).ToLower();//文件扩展名
                if (Array.IndexOf(allowFileTypes, fileType) == -1)
                {
                    lblUploadInfo.Text = "logo格式无效！";
                    return;
                }
                else
                {
                    // The stored name is fixed, so Brand.PNG is saved as logo.png whatever the
                    // uploaded name was.
                    fullName = "logo." + fileType;
                }

                try
                {
                    string saveDirectory = Server.MapPath("/shop/images");//文件存储目录
                    string nowDirectory = saveDirectory;
                    string filePath = nowDirectory + "\\" + fullName;//文件存储全路径
                    //备份存储路径
                    string oldFilePath = nowDirectory + "\\" + this.ShopConfig.BizConfigInfo.System_Logo_File;
                    string oldBackupFilePath = nowDirectory + "\\bak_" + System.DateTime.Now.ToString("yyyyMMddhhmmss", System.Globalization.CultureInfo.InvariantCulture) + "_" + this.ShopConfig.BizConfigInfo.System_Logo_File;

                    if (!System.IO.Directory.Exists(nowDirectory))
                    {
                        System.IO.Directory.CreateDirectory(nowDirectory);
                    }

                    //备份文件
                    if (System.IO.File.Exists(oldFilePath))
                    {
                        System.IO.File.Move(oldFilePath, oldBackupFilePath);
                    }

                    upFileObj.PostedFile.SaveAs(filePath);//保存

                    // The config is updated only after the file is saved; if SaveAs throws, this
                    // is skipped, but the old logo has already been moved to its backup name.
                    PRINENOR.Modules.Shop.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_LOGO_FILE", fullName);//更新配置信息

                    ReloadSystemConfig();
                }
                catch (Exception ex)
                {
                    // Any exception in the block shows its message in red and returns before the
                    // success text.
                    lblUploadInfo.ForeColor = System.Drawing.Color.Red;
                    lblUploadInfo.Text = "上传失败：" + ex.Message;
                    return;
                }
                lblUploadInfo.ForeColor = System.Drawing.Color.Green;
                lblUploadInfo.Text = "系统Logo更换成功，刷新页面即可看到最新Logo，如果发现Logo未变化，请尝试清除浏览器缓存！";
            }
        }
    }
}
