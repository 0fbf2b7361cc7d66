// Stand-in for ThoughtWorks.QRCode.Codec.QRCodeEncoder (the ThoughtWorks QR code library, not served by NuGet):
// the members the pages call, drawing the code with the QRCoder package.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { ALPHA_NUMERIC, NUMERIC, BYTE }
        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode = ENCODE_MODE.BYTE;
        public ERROR_CORRECTION QRCodeErrorCorrect = ERROR_CORRECTION.M;
        /// <summary>0: the smallest version that holds the content (QRCoder chooses it)</summary>
        public int QRCodeVersion = 0;
        /// <summary>pixels per module</summary>
        public int QRCodeScale = 4;

        /// <summary>
        /// 编码为二维码图片
        /// </summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            using (QRCodeGenerator generator = new QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(content, (QRCodeGenerator.ECCLevel)(int)QRCodeErrorCorrect, encoding.WebName == "utf-8", false, QRCodeGenerator.EciMode.Default, QRCodeVersion == 0 ? -1 : QRCodeVersion))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale);
            }
        }
    }
}
