/*
 * Serves a PNG QR code for the text in the data query parameter; with no data, the page renders
 * normally.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.IO;
using ThoughtWorks.QRCode.Codec;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    public partial class MakeQRCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["data"]))
            {
                string qrcodestr = Request.QueryString["data"];
                QRCodeEncoder qrCodeEncoder = new QRCodeEncoder();
                qrCodeEncoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE;
                qrCodeEncoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;
                qrCodeEncoder.QRCodeVersion = 0;
                qrCodeEncoder.QRCodeScale = 4;//大小
                // The text is encoded in byte mode with the system default encoding, and each QR
                // module is drawn 4 pixels wide.
                Bitmap image = qrCodeEncoder.Encode(qrcodestr, System.Text.Encoding.Default);
                MemoryStream ms = new MemoryStream();
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                Response.BinaryWrite(ms.GetBuffer());
                // Ending the response here stops the page markup from being appended after the
                // image bytes.
                Response.End();
            }
        }
    }
}
