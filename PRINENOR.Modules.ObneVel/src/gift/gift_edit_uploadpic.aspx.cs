/*
 * Handles an image upload for a gift. The posted file must have an image extension. It is saved
 * under a timestamp-based name in the src folder beneath /resources/pics/gift, and PicOpr then
 * derives three sized copies in the s, m and l folders from that original. On success, a startup
 * script calls the client function onUploaded with the new file name; on failure, the reason
 * appears in lblUploadInfo.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using System.IO;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using Core = PRINENOR.Modules.ObneVel.Core;
using Gift = PRINENOR.Modules.ObneVel.Core.Business.Gift;
using Model = PRINENOR.Modules.ObneVel.Core.Model;
using Enums = PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_edit_uploadpic : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
        public void UpLoad(object sender, EventArgs e)
        {
            // This text stays in place after a successful upload; every failure path replaces it.
            lblUploadInfo.Text = "上传中……";

            string filename = upFileObj.PostedFile.FileName;
            int filesize = upFileObj.PostedFile.ContentLength;

            // An upload control with no file selected posts an empty file name.
            if ((filename == "") || (filename == null))
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] allowExtensions ={ "gif", "jpg", "jpeg","bmp","png" };
            // The extension is the text after the last dot, lowercased: "a.b.JPG" gives "jpg". A
            // name without a dot has LastIndexOf equal to -1, so nothing is removed and the whole
            // name is compared, which makes it fail.
            string origExtension = filename.Remove(0, filename.LastIndexOf(".") + 1).ToLower();

            // Only gif, jpg, jpeg, bmp and png are accepted; a comparison is case-insensitive
            // because of the lowercasing above.
            if (Array.IndexOf(allowExtensions, origExtension) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            // The new name is yyyyMMddHHmmss followed by seven fraction digits and the original
            // extension, built with the invariant culture so the digits do not depend on server
            // locale.
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmssfffffff", System.Globalization.CultureInfo.InvariantCulture) + "." + origExtension;
            string fileName = newFileName;
            
            // Size tiers for the small, middle and large copies; each call below receives its
            // tier's Kb and height values.
            int sMaxKb = 100;
            int sMaxWidth = 100;
            int sMaxHeight = 100;
           
            int mMaxKb = 301;
            int mMaxWidth = 301;
            int mMaxHeight = 301;
            
            int lMaxKb = 450;
            int lMaxWidth = 450;
            int lMaxHeight = 450;
         
            try
            {
                // The site-relative path is mapped to a physical folder, and each missing
                // subfolder is created before any write.
                string heap = Server.MapPath("/resources/pics/gift");
                string srcDir = heap + "\\src";
                string srcFile = srcDir + "\\" + newFileName;
                
                string smallDir = heap + "\\s";
                string middleDir = heap + "\\m";
                string largeDir = heap + "\\l";

                string soFileName = smallDir + "\\" + fileName;
                string moFileName = middleDir + "\\" + fileName;
                string loFileName = largeDir + "\\" + fileName;

                if (!Directory.Exists(srcDir))
                {
                    Directory.CreateDirectory(srcDir);
                }

                if (!Directory.Exists(smallDir))
                {
                    Directory.CreateDirectory(smallDir);
                }

                if (!Directory.Exists(middleDir))
                {
                    Directory.CreateDirectory(middleDir);
                }

                if (!Directory.Exists(largeDir))
                {
                    Directory.CreateDirectory(largeDir);
                }

                // The original must be on disk before the thumbnails are made, since each call
                // reads from srcFile.
                upFileObj.PostedFile.SaveAs(srcFile);

                // All three copies use the same file name in different folders, so one name
                // identifies the whole set.
                PicOpr.CreateThumPic(srcFile, soFileName, sMaxKb, sMaxHeight, origExtension, string.Empty);
                PicOpr.CreateThumPic(srcFile, moFileName, mMaxKb, mMaxHeight, origExtension, string.Empty);
                PicOpr.CreateThumPic(srcFile, loFileName, lMaxKb, lMaxHeight, origExtension, string.Empty);
            }
            catch (Exception ex)
            {
                // Any folder, save or thumbnail error ends here, and no client script is
                // registered.
                lblUploadInfo.Text = "上传失败："+ ex.Message;
                return ;
            }          
            
            string key = "onUploaded";
            // Only the bare file name, not a path, is handed to the client-side onUploaded
            // function.
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), key))
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + fileName + "');</script>");
        }
    }
}
