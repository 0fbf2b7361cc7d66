/*
 * When Button1 is clicked, encodes TextBox1's text as a UTF-8 QR code, saves the bitmap under
 * ~/resources/tools/qrcode and points Image1 at it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Data.SqlClient;
using ThoughtWorks.QRCode.Codec;
using PRINENOR.FX.WebBase;


namespace PRINENOR.FX.Web.admin.tools
{
    public partial class qrcode_creator : BasePage_Admin_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void Button1_Click(object sender, EventArgs e)
        {
            create_two(this.TextBox1.Text);
        }
        private void create_two(string nr)
        {
            try
            {
                Bitmap i = null;
                string content = nr;
                //生成二维码
                QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
                i = qrCodeEncoder.Encode(content,System.Text.Encoding.UTF8);
                //使用当前时间生成唯一的图片名称，精确到秒
                string imageName = System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                // The yyyyMMddHHmmss format holds no spaces, colons or dashes. Removing dots drops
                // the .jpg suffix just added, and .jpg is added back when saving, so clicks in the
                // same second map to one file.
                imageName = imageName.Replace(" ", "");
                imageName = imageName.Replace(":", "");
                imageName = imageName.Replace("-", "");
                imageName = imageName.Replace(".", "");
                //存储二维码图片
                string qrcodeUploadDir = Server.MapPath("~/resources/tools/qrcode");
                if (!Directory.Exists(qrcodeUploadDir))
                {
                    Directory.CreateDirectory(qrcodeUploadDir);
                }
                string qrfile = Path.Combine(qrcodeUploadDir, imageName + ".jpg");
                i.Save(qrfile);
                Image1.ImageUrl = "~/resources/tools/qrcode/" + imageName + ".jpg";
            }
            catch (Exception ex)
            {
                Response.Write(ex.Message);
                return;
            }

        }
    }
}
