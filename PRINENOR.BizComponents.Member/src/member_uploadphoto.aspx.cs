/*
 * Accepts a member photo upload. UpLoad checks that a file was named, that its extension is gif,
 * jpg, jpeg, bmp or png, and that the decoded image is 150 to 300 pixels on each side. It then
 * saves the file under a generated name in the configured member photo folder and emits a startup
 * script calling onUploaded with that name. Each failure writes a message to lblUploadInfo and
 * returns before anything is saved.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using PRINENOR.FX.Core.Config;
using System.Globalization;

namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// vip_vipcard_info_upload 上传会员照片
    /// </summary>
    public partial class member_uploadphoto : PRINENOR.BizComponents.Member.ClassLibrary.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public void UpLoad(Object sender, EventArgs e)
        {
            this.lblUploadInfo.Text = "上传中……";

            // fileName is the client-supplied name, used here only for its extension.
            string fileName = this.upFileObj.PostedFile.FileName;

            int fileSize = this.upFileObj.PostedFile.ContentLength;

            if (fileName == "" || fileName == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] allowFileTypes = new string[] { "gif", "jpg", "jpeg", "bmp", "png" };
            // The extension is the text after the last dot, lowercased: "a.JPG" gives "jpg". A
            // name with no dot gives LastIndexOf -1, so Remove(0, 0) keeps the whole name, which
            // then fails the list check.
            string fileExtension = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowFileTypes, fileExtension) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            if (fileExtension == "jpg" || fileExtension == "jpeg" || fileExtension == "gif"
                || fileExtension == "png" || fileExtension == "bmp")
            {//图片要检查尺寸
                // Both bounds are inclusive: 150×300 is accepted, while 149×200 or 301×150 is
                // rejected.
                int min_width = 150, min_height = 150;
                int max_width = 300, max_height = 300;

                System.Drawing.Image img;
                try
                {
                    // FromStream throws ArgumentException when the data is not a readable image,
                    // so a renamed non-image file is rejected here.
                    img = System.Drawing.Image.FromStream(this.upFileObj.PostedFile.InputStream);
                }
                catch (ArgumentException)
                {
                    this.lblUploadInfo.Text = "文件格式错误!";
                    return;
                }
                if (img.Width < min_width || img.Width > max_width
                    || img.Height < min_height || img.Height > max_height)
                {
                    this.lblUploadInfo.Text = "图片尺寸不在要求的范围内（尺寸范围要求：150×150 ~ 300×300 px）!";
                    return;
                }
            }


            // The stored name is a timestamp to the second followed by a unique suffix, so two
            // uploads in the same second get different paths.
            fileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "_" + Guid.NewGuid().ToString("N") + "." + fileExtension;
            // The bare generated name, without folder, is what gets sent to the client script.
            string fileNameOnly = fileName;

            try
            {
                // The folder comes from configuration and is created when missing; CreateDirectory
                // also creates any missing parent folders.
                string phyDir = ResourceConfig.GetMemberPhotoPhyRootFolder();
                string shopDir = phyDir;
                string physicalPathName = shopDir + @"\" + fileName;
                if (!System.IO.Directory.Exists(shopDir))
                {//檔夾不存在則建立
                    System.IO.Directory.CreateDirectory(shopDir);
                }
                // A failure in the config lookup, folder creation or the save itself shows the
                // "上传失败" message and stops before the script is emitted.
                this.upFileObj.PostedFile.SaveAs(physicalPathName);

            }
            catch (Exception ex)
            {
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }


            // The startup script passes the stored file name to onUploaded in the browser.
            string scriptKey = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), scriptKey))
                this.Page.ClientScript.RegisterStartupScript(this.GetType()
                    , "", "<script>" + "onUploaded('" + fileNameOnly + "');</script>");
        }



    }
}
