/*
 * Handles an image upload on an admin page. UpLoad checks that a file was chosen and that its
 * extension is in the allowed image list. It then saves the file under a timestamp-based name in a
 * promotionImages folder and registers a startup script that passes that name to the client-side
 * onUploaded. Each failure writes a message to lblUploadInfo and returns early, so the script is
 * registered only after a successful save.
 */
using System; 
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class product_edit_upload_saleimage : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

        public void UpLoad(Object sender, EventArgs e)
        { 
            this.lblUploadInfo.Text = "上传中……";

            string str_img_name = this.upFileObj.PostedFile.FileName;
            //文件格式验证
            if (str_img_name == "" || str_img_name == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            } 

            string[] fileFormatArr = new string[] { "gif", "jpg", "jpeg", "bmp", "png"};//允许的图像文件格式
            // Takes the lowercased text after the last dot, so "A.PNG" gives "png".
            string fileFormat = str_img_name.Remove(0, str_img_name.LastIndexOf(".") + 1).ToLower();
            // A name with no dot keeps its whole text as the extension and is rejected; for
            // example, "photo" gives LastIndexOf -1, Remove(0, 0) leaves "photo", and that is not
            // in the list.
            if (Array.IndexOf(fileFormatArr, fileFormat) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }

    
            //将文件保存在服务器上，并返回文件名
            str_img_name = DateTime.Now.ToString("yyyyMMddHHmmss",System.Globalization.CultureInfo.InvariantCulture) + "." +fileFormat;
            // The generated name has second precision and keeps the checked extension; file_name
            // holds it for the script below.
            string file_name =str_img_name;
            try
            {
                // Images go in a promotionImages folder under the product root, which is created
                // if absent.
                string strDir = Shop.Core.Config.ResourceConfig.GetProductPhyRootFolder() + "\\promotionImages";
                string httpPath = strDir + "\\" + str_img_name;
                if (!System.IO.Directory.Exists(strDir))
                {
                    System.IO.Directory.CreateDirectory(strDir);
                }

                this.upFileObj.PostedFile.SaveAs(httpPath);
            }
            catch (Exception ex)
            {
                // This catches exceptions from folder creation and from saving, and returns before
                // any script is registered.
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            string myScriptKey = "onUploaded";
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), myScriptKey))
            {

                // The client's onUploaded receives the generated file name, not the name the user
                // uploaded.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + file_name + "');</script>");
            }

        }

    }
}
