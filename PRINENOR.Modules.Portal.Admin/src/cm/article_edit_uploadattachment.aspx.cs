/*
 * Saves one attachment posted through the page's file input into the article attachment folder and
 * then tells the parent window where it is. UpLoad runs from the upload button and works in a
 * fixed order. It checks that a file was chosen and rejects blocked extensions. It then renames
 * the file to a timestamp plus its extension and saves it under the physical root folder from the
 * resource config. Only after a successful save does it emit a startup script that passes the web
 * path to onUploaded. Every outcome is reported through lblUploadInfo.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.IO;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class article_edit_uploadattachment : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            string sourceFileName = upFileObj.PostedFile.FileName;
            int fileSize = upFileObj.PostedFile.ContentLength;

            if (sourceFileName == "" || sourceFileName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string curRandomFilePath, curRandomFileName;
            // Takes the text after the last dot, lower-cased and trimmed. "Report.PDF" gives
            // "pdf". A name with no dot gives LastIndexOf -1, so the whole name is kept, e.g.
            // "README" gives "readme".
            curRandomFilePath = sourceFileName.Remove(0, sourceFileName.LastIndexOf(".") + 1).ToLower().Trim();
            string[] blockedExtensions = { "aspx", "asp", "ashx", "asmx", "ascx", "asax", "axd", "asa", "cer", "cdx", "config", "cshtml", "vbhtml", "svc", "soap", "rem", "master", "skin", "browser", "resx", "cs", "vb", "php", "jsp", "shtml", "shtm", "stm", "htr", "idc" };
            // Stops the upload before anything is written if the extension contains a colon or
            // exactly matches an entry in the list.
            if (curRandomFilePath.IndexOf(':') >= 0 || Array.IndexOf(blockedExtensions, curRandomFilePath) >= 0)
            {
                lblUploadInfo.Text = "不允许上传该类型的文件!";
                return;
            }
            // The stored name is the 14-digit yyyyMMddHHmmss stamp of the upload time plus the
            // extension. Two uploads with the same extension in the same second get the same name.
            curRandomFileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + curRandomFilePath;
            string uploadedFileName = curRandomFileName;
            string storedFilePath;
            string folderStoreName;
            string fileNameFull;
            try
            {

                storedFilePath = Core.Config.ResourceConfig.GetArticleAttachmetsPhyRootFolder();
                folderStoreName = (storedFilePath + "\\");

                fileNameFull = folderStoreName + "\\" + curRandomFileName;

                if (!Directory.Exists(folderStoreName))
                {
                    Directory.CreateDirectory(folderStoreName);
                }
                upFileObj.PostedFile.SaveAs(fileNameFull);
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
                // The script uses the web root folder, not the physical folder used for saving,
                // and joins it with "/" so the parent receives a URL-style path.
                string resRootPath = PRINENOR.Modules.Portal.Core.Config.ResourceConfig.GetArticleAttachmentsRootFolder();
                string attachmentFullPath = resRootPath + "/" + curRandomFileName;
                Page.ClientScript.RegisterStartupScript(GetType(), "",
                                    "<script>onUploaded('" + attachmentFullPath + "');</script>");
            }
        }





    }
}
