/*
 * Encodes the content query-string value as a UTF-8 QR code and sends it back as the whole
 * response, a PNG image built in memory.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Drawing.Imaging;
using ThoughtWorks.QRCode.Codec;

namespace PRINENOR.FX.Web.admin
{
    public class member_login_QRCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
			string content = Request.QueryString["content"];
			// A missing content parameter becomes an empty string, so the encoder always receives
			// a non-null value.
			content = content == null ? string.Empty : content;
			Bitmap image;
			//使用ThoughtWorks.QRCode生成二维码
			string codeOfQR = content;
			QRCodeEncoder encoder = new QRCodeEncoder();
			image=encoder.Encode(codeOfQR,System.Text.Encoding.UTF8);
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			image.Save(ms, ImageFormat.Png);
			Response.ClearContent();
			Response.ContentType = "image/png";
			Response.BinaryWrite(ms.ToArray());
			Response.End();
        }
    }
}
