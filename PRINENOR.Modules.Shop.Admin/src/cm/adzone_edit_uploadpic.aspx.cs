/*
 * Saves an uploaded image for an ad zone. The UpLoad click handler checks that a file was chosen
 * and that its extension is an allowed image type. It renames the file with a timestamp plus a
 * GUID and saves it under the ad zone root folder. It then calls a client-side onUploaded function
 * with the new name.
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
    public partial class adzone_edit_uploadpic : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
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
            // Takes the text after the last dot, lowercased, so "a.b.PNG" gives "png"; a name with
            // no dot is tested whole.
            string currExtName = saveFilename.Remove(0, saveFilename.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowFileExtNames, currExtName) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            // The name is a 24-hour timestamp followed by a unique suffix, so uploads never share a name.
            saveFilename = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture).ToString() + Guid.NewGuid().ToString("N") + "." + currExtName;
            string filenameAfterUploaded = saveFilename;

            try
            {
                #region 创建存储目录

                // There is no type choice here; every file goes under the ad zone root.
                string uploadRootFolder = ResourceConfig.GetAdZonePhyRootFolder();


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
                // On failure the message is shown and the method returns before any client script
                // is registered.
                this.lblUploadInfo.Text = "上传失败：" + exc.Message;
                return;
            }

            string scriptName = "onUploaded";
            if (!this.Page.ClientScript.IsStartupScriptRegistered(base.GetType(), scriptName))
            {
                // The file name goes into the script without encoding; it is built only from
                // hex digits and an allowed extension.
                this.Page.ClientScript.RegisterStartupScript(base.GetType(), "", "<script>onUploaded('" + filenameAfterUploaded + "');</script>");
            }
        }
    }
}
