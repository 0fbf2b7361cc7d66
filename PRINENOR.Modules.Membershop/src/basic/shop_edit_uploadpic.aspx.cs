/*
 * Saves one uploaded image under the folder from ResourceConfig.GetShopPhotoPhyRootFolder and
 * passes the saved name to the page's onUploaded script. UpLoad, the button handler, checks that a
 * file was given and that its extension is an allowed image type. It then renames the file to the
 * current time plus that extension, creates the folder when absent and saves the file. Every
 * failure writes a message to lblUploadInfo and returns before the script is registered.
 */
using System;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using System.IO;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// shop_edit_uploadpic 的摘要说明
    /// </summary>
    public partial class shop_edit_uploadpic : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected System.Web.UI.HtmlControls.HtmlInputFile upFileObj;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label lblUploadInfo;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void UpLoad(object sender, EventArgs e)
        {
            // Only failures overwrite this text, so after a successful save the label still shows
            // it.
            lblUploadInfo.Text = "上传中……";
            string _FileSrc = upFileObj.PostedFile.FileName;

            // An empty file name means no file was chosen.
            if (_FileSrc == "" || _FileSrc == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] allowSuffix = { "gif", "jpg", "jpeg", "bmp", "png" };//上传文件的允许后缀 

            //处理前台选择的文件名
            string tempfilename = _FileSrc.Remove(0, _FileSrc.LastIndexOf(".") + 1).ToLower();
            // The extension is whatever follows the last dot, lowercased: photo.JPG gives jpg,
            // while a name with no dot keeps its whole text, so a file named just png passes.
            if (Array.IndexOf(allowSuffix, tempfilename) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //命名文件前缀
            string _nowTime = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // The stored name keeps nothing of the client's name: it is fourteen digits of local
            // time to the second, a dot and the checked extension.
            _FileSrc = _nowTime + "." + tempfilename;
            string _FilePath = _FileSrc;

            string storageRootFolder;
            string uploadFolder;
            string phyPath;

            try
            {
                #region 保存文件

                //上传文件
                storageRootFolder = ResourceConfig.GetShopPhotoPhyRootFolder(); //存储根目录
                uploadFolder = storageRootFolder + "\\";

                // This joins with two separators, as in root\\\name; Windows accepts the doubled
                // backslash.
                phyPath = uploadFolder + "\\" + _FileSrc;

                //检查文件夹路径是否存在，如果不存在则创建
                if (!System.IO.Directory.Exists(uploadFolder))
                {
                    // Creating the folder before SaveAs lets the first upload succeed when the
                    // store folder does not yet exist.
                    System.IO.Directory.CreateDirectory(uploadFolder);
                }

                upFileObj.PostedFile.SaveAs(phyPath);
                
                #endregion
            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            string tempResults = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), tempResults))
            {
                // The saved file name is handed to the parent page's onUploaded script.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + _FilePath + "');</script>");
            }
        }

    }
}
