/*
 * Replaces the system logo. The upload handler accepts only a .png file that fits within 260×80
 * pixels. It moves any existing logo aside under a timestamped backup name and saves the upload as
 * logo.png under /admin/images, reporting every outcome in lblUploadInfo.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class system_logo_change : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 点击上传按钮触发的事件
        /// </summary>
        public void UpLoad(Object sender, EventArgs e)
        {
            #region 本地服务器目录上传（通用）
            lblUploadInfo.Text = "上传中……";
            string FileName = upFileObj.PostedFile.FileName;
            if (FileName == "" || FileName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] limitedTypeList = new string[] { "png" };
            // The extension is the text after the last dot, lowercased, so "Logo.PNG" gives "png".
            // A name with no dot gives LastIndexOf −1, so nothing is removed: "logo" stays "logo"
            // and is rejected.
            string type = FileName.Remove(0, FileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(limitedTypeList, type) == -1)
            {
                lblUploadInfo.Text = "logo格式错误！为保证视觉效果良好，系统只支持png格式的文件!";
                return;
            }

            // The image is decoded from the upload stream to read its size. A 300×80 picture fails
            // on width alone, while 260×80 passes.
            int limitedWidth = 260;
            int limitedHeight = 80;
            if (type == "jpg" || type == "jpeg" || type == "gif" || type == "png" || type == "bmp")
            {
                System.Drawing.Image img = System.Drawing.Image.FromStream(upFileObj.PostedFile.InputStream);
                if (img.Width > limitedWidth || img.Height > limitedHeight)
                {
                    lblUploadInfo.Text = "Logo图片尺寸不在系统规定的范围内!";
                    return;
                }
            }

            // Whatever the uploaded name was, the file is stored under this fixed name, so the new
            // logo takes the old one's path.
            FileName = "logo.png";

            try
            {
                string ServerFilePath = Server.MapPath("/admin/images");
                string UploadDir = ServerFilePath;

                string filePathName = UploadDir + "\\" + FileName;
                string backupFile = UploadDir + "\\logo_bak_" + DateTime.Now.ToString("yyyyMMddhhmmss", System.Globalization.CultureInfo.InvariantCulture) + ".png";

                // Moving rather than overwriting keeps the previous logo. File.Move throws if a
                // backup with the same timestamp already exists, and the catch below reports that
                // as an upload failure.
                if (System.IO.File.Exists(filePathName)) System.IO.File.Move(filePathName, backupFile);

                upFileObj.PostedFile.SaveAs(filePathName);
            }
            catch (Exception ex)
            {
                lblUploadInfo.ForeColor = System.Drawing.Color.Red;
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }            

            lblUploadInfo.ForeColor = System.Drawing.Color.Green;
            lblUploadInfo.Text = "系统Logo更换成功，退出并重新登录系统后生效！";
            #endregion
        }
    }
}
