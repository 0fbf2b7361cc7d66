/*
 * Renders the query-string value content as a QR code: the ThoughtWorks encoder encodes it as
 * UTF-8, and the image is saved to an in-memory PNG that becomes the whole image/png response.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ThoughtWorks.QRCode.Codec;

namespace PRINENOR.Modules.MembershopMobile
{
    public class QRCodeCreator : System.Web.UI.Page
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string content = Request.QueryString["content"];
            // A missing content parameter is encoded as an empty string instead of failing.
            content = content == null ? string.Empty : content;

            QRCodeEncoder encoder = new QRCodeEncoder();
            Bitmap image = encoder.Encode(content, Encoding.UTF8);

            MemoryStream stream = new MemoryStream();
            image.Save(stream, ImageFormat.Png);

            Response.ClearContent();
            Response.ContentType = "image/png";
            Response.BinaryWrite(stream.ToArray());
            Response.End();
        }
    }
}
