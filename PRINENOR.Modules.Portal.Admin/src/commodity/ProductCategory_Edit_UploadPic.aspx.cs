/*
 * Handles a category image upload in the UpLoad method, while Page_Load does nothing. UpLoad
 * rejects an empty file name or an extension outside five image formats. It then saves the file
 * under a new time-based name in the folder from ResourceConfig. Progress and errors go to
 * lblUploadInfo. After a save, a startup script passes the new name to the client function
 * onUploaded.
 */
using System;
using PRINENOR.Modules.Portal.Core.Config;

using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    /// <summary>
    /// productcategory_edit_uploadpic 的摘要说明。
    /// </summary>
    public class productcategory_edit_uploadpic : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.HtmlControls.HtmlInputFile upFileObj;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label lblUploadInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Saves an uploaded category image under a time-based name. It then calls the client
        /// function onUploaded with that name, so the caller can fill in the image field.
        /// </summary>
        public void UpLoad(object sender, System.EventArgs e)
        {
            this.lblUploadInfo.Text = "上传中……";

            //获得原始包含路径的文件名
            string postedFileName = this.upFileObj.PostedFile.FileName;
            int fileLength = this.upFileObj.PostedFile.ContentLength;

            //=====获取文件名以，并构造新文件名
            if (postedFileName == "" || postedFileName == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            //校验文件格式
            string[] allowedFileFormatList = { "gif", "jpg", "jpeg", "bmp", "png" };

            // 扩展名
            string safeFileExtension = postedFileName.Remove(0, postedFileName.LastIndexOf(".") + 1).ToLower();

            // The extension is the text after the last dot, lower-cased. A name with no dot keeps
            // the whole name, so "photo" stays "photo", is not in the list, and is rejected.
            if (System.Array.IndexOf(allowedFileFormatList, safeFileExtension) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //格式化： 年月日时分秒毫秒.扩展名
            postedFileName = DateTime.Now.ToString("yyyyMMddHHmmssfff", System.Globalization.CultureInfo.InvariantCulture) + "." + safeFileExtension;

            #region 保存上传文件到服务器对应虚拟路径下
            // Only the bare name, not the full server path, is passed to the client script below.
            // For example, "a.PNG" becomes seventeen digits followed by ".png".
            string onlyFileName = postedFileName;

            try
            {
                string saveFolder = ResourceConfig.GetProductCategoryPhyRootFolder();//保存文件的目标文件夹（物理路径，注意：末尾没有反斜杠）
                //保存上传文件到服务器
                string safeFileName = saveFolder + "\\" + postedFileName;//获取保存文件的目标文件创建一个安全的服务器物理文件路径(这里保持文件名不变）

                // 创建目录  
                if (!System.IO.Directory.Exists(@saveFolder))
                {
                    // CreateDirectory also creates any missing parent folders of the target path.
                    System.IO.Directory.CreateDirectory(@saveFolder);
                }

                this.upFileObj.PostedFile.SaveAs(safeFileName);
            }
            catch (Exception exp)
            {
                // A failure while getting, creating or writing to the folder ends here, before any
                // script is registered, so onUploaded is never called.
                this.lblUploadInfo.Text = "上传失败：" + exp.Message;
                return;
            }
            #endregion

            #region 执行返回 回传事件
            string clientScriptKey = "onUploaded";
            // The check uses the key "onUploaded", but the script is registered under an empty
            // key.
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), clientScriptKey))
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), string.Empty, "<script>onUploaded('" + onlyFileName + "');</script>");
            }

            #endregion


        }

    }
}
