/*
 * Serves a login verification image. Page_Load builds a four-character code, stores it in session
 * under OPERATOR_LOGIN_IMAGEVERIFYCODE, and streams it as a JPEG. CreateRandomCode picks
 * characters from a comma-separated list using NextSecureInt, which draws from a cryptographic
 * generator. CreateImage draws the text with grey lines, grey dots and a border, then ends the
 * response. The session value must be stored before CreateImage runs, because that call ends the
 * request.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Web.SessionState;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Controls;

namespace PRINENOR.Modules.MembershopMobile
{
    /// <summary>
    /// 生成验证码图片
    /// </summary>
    public partial class login_vfyimage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {   
            Random r = new Random();
            Session["OPERATOR_LOGIN_IMAGEVERIFYCODE"] = r.Next(1000, 9000).ToString();

            // Only these 26 characters can appear; digits 0, 1 and 7 and letters such as I, L, O,
            // Q, T, V and Z are not in the list.
            string code = "2,3,4,5,6,8,9,A,B,C,D,E,F,G,H,J,K,M,N,P,R,S,U,W,X,Y";

            string vNum = CreateRandomCode(code, 4);

            // This replaces the value stored just above, so the session ends up holding the same
            // code that is drawn in the image.
            Session["OPERATOR_LOGIN_IMAGEVERIFYCODE"] = vNum;

            CreateImage(vNum, HttpContext.Current);
        }

        #region 生成随机验证码
        /// <summary>
        /// 生成随机验证码
        /// </summary>
        private string CreateRandomCode(string charset, int n)
        {
            string[] allCharArray = charset.Split(',');
            string randomCode = "";
            int temp = -1;

            // Each pass draws an index. If it equals the previous pass's index, the whole code is
            // rebuilt by a recursive call, so the same character never appears twice in a row.
            for (int i = 0; i < n; i++)
            {
                // With 26 entries, Length - 1 is 25, so NextSecureInt returns indices 0 to 24.
                int t = NextSecureInt(allCharArray.Length - 1);
                if (temp == t)
                {
                    return CreateRandomCode(charset, n);
                }
                temp = t;
                randomCode += allCharArray[t];
            }
            return randomCode;
        }

        /// <summary>
        /// 生成 [0, maxValue) 范围内的安全随机数
        /// </summary>
        private static int NextSecureInt(int maxValue)
        {
            // A bound of zero or less returns 0, which keeps the modulo below from dividing by
            // zero.
            if (maxValue <= 0)
            {
                return 0;
            }
            // A new generator is created and disposed on every call. Four random bytes are read as
            // an unsigned 32-bit number, and the remainder by maxValue is the result, e.g. 1000 %
            // 25 = 0.
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                return (int)(value % (uint)maxValue);
            }
        }

        #endregion

        #region 生成验证码图片
        /// <summary>
        /// 生成验证码图片
        /// </summary>
        /// <param name="checkCode"></param>
        /// <param name="context"></param>
        private void CreateImage(string checkCode, HttpContext context)
        {
            // The width grows by 16 pixels per character, so a four-character code gives a 64 by
            // 38 bitmap.
            int iwidth = (int)(checkCode.Length * 16);
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(iwidth, 38);
            Graphics g = Graphics.FromImage(image);
            Font f = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);

            Brush b = new System.Drawing.SolidBrush(Color.Black); //画笔  


            g.Clear(Color.White);

            // The text starts at the left edge, 7 pixels down the 38-pixel height.
            g.DrawString(checkCode, f, b, 0.0F, 7.0F);

            Pen objpen = new System.Drawing.Pen(Color.Gray, 0);
            Random random = new Random();
            // Five grey lines between random points, then 30 random grey pixels, are drawn over
            // the text. These use the ordinary Random, not the secure generator.
            for (int j = 0; j < 5; j++)
            {
                int x1 = random.Next(image.Width);
                int y1 = random.Next(image.Height);
                int x2 = random.Next(image.Width);
                int y2 = random.Next(image.Height);
                g.DrawLine(objpen, x1, y1, x2, y2);
            }

            for (int i = 0; i < 30; i++)
            {
                int x = random.Next(image.Width);
                int y = random.Next(image.Height);
                image.SetPixel(x, y, Color.Gray);
            }

            // The border ends at Width-1 and Height-1 because those are the coordinates of the
            // last pixel column and row.
            g.DrawRectangle(new Pen(Color.FromArgb(186, 199, 210)), 0, 0, image.Width - 1, image.Height - 1);// Width-1 (0,0):original position is the left-top side.   

            MemoryStream ms = new MemoryStream();

            image.Save(ms, ImageFormat.Jpeg);

            // Any buffered output is cleared first, so the body holds only the JPEG bytes.
            context.Response.ClearContent();
            context.Response.ContentType = "image/Jpeg";

            //输出图象  
            context.Response.BinaryWrite(ms.ToArray());

            // The graphics and bitmap are released before Response.End, because End stops the
            // request and any code after it would not run.
            g.Dispose();
            image.Dispose();

            context.Response.End();
        }

        #endregion

        #region web
        /// <summary>
        /// InitializeComponent is empty, so initialising the page does nothing beyond the base
        /// OnInit.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }

        #endregion
    }

}
