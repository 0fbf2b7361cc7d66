/*
 * Handles an image upload for an ad. Each load reads a type value from the query string. The
 * UpLoad click handler checks the file's extension, renames the file with a timestamp, and saves
 * it under the folder that type selects. It then calls a client-side onUploaded function with the
 * new name and the type.
 */
using System;
using PRINENOR.Modules.Shop.Core.Config;
using System.Web;
using System.Globalization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using PRINENOR.Modules.Shop.Core.Business.CM;

namespace PRINENOR.Modules.Shop.Admin.cm
{
    public partial class ad_edit_uploadpic : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Set from the query string in Page_Load, which runs before postback event handlers, so
        /// UpLoad sees the value sent with the current request.
        /// </summary>
        string type;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.type = Request.QueryString["type"];
        }

        public void UpLoad(object sender, EventArgs e)
        {
            this.lblUploadInfo.Text = "上传中……";

            string saveFilename = this.upFileObj.PostedFile.FileName;
            int fileContentLen = this.upFileObj.PostedFile.ContentLength;
            if (saveFilename == "" || saveFilename == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            String[] allowFileExtNames = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
            // Keeps the text after the last dot, lowercased: for "photo.JPG" the dot is at index
            // 5, so 6 characters are removed, leaving "jpg"; a name with no dot gives -1, nothing
            // is removed and the whole name is tested.
            string currExtName = saveFilename.Remove(0, saveFilename.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowFileExtNames, currExtName) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            // Two uploads in the same second get the same name, and the later one overwrites the
            // earlier.
            saveFilename = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString() + "." + currExtName;
            string filenameAfterUploaded = saveFilename;

            try
            {
                #region 创建存储目录

                string uploadRootFolder = string.Empty;
                // Type "1" picks the ad folder and "2" the background image folder; any other
                // value leaves the root empty, so the folder is a lone backslash.
                if (type == "1")
                {
                    uploadRootFolder = ResourceConfig.GetAdPhyRootFolder();
                }
                else if (type == "2")
                {
                    uploadRootFolder = ResourceConfig.GetAdBgImagePhyRootFolder();
                }

                string uploadFolder = uploadRootFolder + "\\";
                string uploadFullFilename = uploadFolder + "\\" + saveFilename;

                if (!System.IO.Directory.Exists(uploadFolder))
                {
                    System.IO.Directory.CreateDirectory(uploadFolder);
                }

                #endregion

                this.upFileObj.PostedFile.SaveAs(uploadFullFilename);


            }
            catch (Exception exc)
            {
                // The exception text is shown and the method returns, so no client script is
                // registered for a failed save.
                this.lblUploadInfo.Text = "上传失败：" + exc.Message;
                return;
            }

            string scriptName = "onUploaded";
            if (!this.Page.ClientScript.IsStartupScriptRegistered(base.GetType(), scriptName))
            {
                // Both values are JavaScript-string encoded because type comes straight from the
                // query string.
                this.Page.ClientScript.RegisterStartupScript(base.GetType(), "", "<script>onUploaded('" + HttpUtility.JavaScriptStringEncode(filenameAfterUploaded) + "','" + HttpUtility.JavaScriptStringEncode(type) + "');</script>");
            }
        }
    }
}
