/*
 * Accepts one image upload for a teacher and produces three sized copies of it. UpLoad checks that
 * a file was chosen and that its extension is an allowed image type, then names it with a
 * timestamp. It creates the src, s, m and l folders under the teacher physical root and saves the
 * original into src. PicOpr.CreateThumPic is then called three times, with sizes 150, 300 and 450,
 * to write into s, m and l. After that the src folder is removed. On success only the bare file
 * name is handed to the parent window's onUploaded function.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.IO;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teacher_edit_uploadpic : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            string sourceFileName = upFileObj.PostedFile.FileName;
            int fileSize = upFileObj.PostedFile.ContentLength;

            // Allow list: the lower-cased text after the last dot must exactly match one entry.
            // "photo.JPG" passes as "jpg", while "photo" has no dot, is compared whole and is
            // rejected.
            string[] fileTypeArray = { "gif", "jpg", "jpeg", "bmp", "png" };

            if (sourceFileName == "" || sourceFileName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string sourceExtension = sourceFileName.Remove(0, sourceFileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(fileTypeArray, sourceExtension) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            // One timestamped name is used for the original and all three sized files, so the same
            // name locates the image in s, m or l.
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + sourceExtension;

            string uploadedFileName = newFileName;

            int picSizeWidth_S = 150, picSizeHeight_S = 150;
            int picSizeWidth_M = 300, picSizeHeight_M = 300;
            int picSizeWidth_L = 450, picSizeHeight_L = 450;

            string fileNameFull_Src, fileNameFull_S, fileNameFull_M, fileNameFull_L;
            string storedFilePath, srcFilePath, sFilePath, mFilePath, lFilePath;

            try
            {
                storedFilePath = Core.Config.ResourceConfig.GetTeacherPhyRootFolder();
                srcFilePath = storedFilePath + "\\src";
                fileNameFull_Src = srcFilePath + "\\" + newFileName;

                sFilePath = storedFilePath + "\\s";
                mFilePath = storedFilePath + "\\m";
                lFilePath = storedFilePath + "\\l";

                fileNameFull_S = sFilePath + "\\" + uploadedFileName;
                fileNameFull_M = mFilePath + "\\" + uploadedFileName;
                fileNameFull_L = lFilePath + "\\" + uploadedFileName;

                // All four folders are created before any write, so SaveAs and each thumbnail call
                // always have an existing target directory.
                if (!Directory.Exists(srcFilePath))
                {
                    Directory.CreateDirectory(srcFilePath);
                }
                if (!Directory.Exists(sFilePath))
                {
                    Directory.CreateDirectory(sFilePath);
                }
                if (!Directory.Exists(mFilePath))
                {
                    Directory.CreateDirectory(mFilePath);
                }
                if (!Directory.Exists(lFilePath))
                {
                    Directory.CreateDirectory(lFilePath);
                }

                // The original has to be on disk first, because every CreateThumPic call below
                // reads it from fileNameFull_Src.
                upFileObj.PostedFile.SaveAs(fileNameFull_Src);

                PicOpr.CreateThumPic(fileNameFull_Src, fileNameFull_S, picSizeWidth_S, picSizeHeight_S, sourceExtension, "");
                PicOpr.CreateThumPic(fileNameFull_Src, fileNameFull_M, picSizeWidth_M, picSizeHeight_M, sourceExtension, "");
                PicOpr.CreateThumPic(fileNameFull_Src, fileNameFull_L, picSizeWidth_L, picSizeHeight_L, sourceExtension, "");

                // Recursively removes the whole src folder, including any other file in it, which
                // leaves only the three sized copies. If any earlier step throws, this line is
                // skipped and the original stays in src while the error is shown.
                Directory.Delete(srcFilePath, true);
            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            string script = "onUploaded";
            // 注册回调脚本，这个脚本会调用父窗口的函数完成最后的上传操作
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), script))
            {
                // Only the file name is sent, with no folder or size prefix.
                Page.ClientScript.RegisterStartupScript(GetType(), "",
                                    "<script>onUploaded('" + uploadedFileName + "');</script>");
            }
        }





    }
}
