/*
 * Serves a login verification image. Each request picks a four-character code from a fixed
 * character list, stores it in session state under MEMBER_LOGIN_IMAGEVERIFYCODE, and writes a JPEG
 * of it straight to the response. Page_Load runs the steps in order: CreateRandomCode draws each
 * character index from NextSecureInt, then CreateImage draws and sends the picture and ends the
 * response, so no other page output follows.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using PRINENOR.BizComponents.Member.API;


using System.Web;


namespace PRINENOR.Modules.Mycenter
{
    /// <summary>
    /// 验证码类
    /// </summary>
    public class login_vfyimage : System.Web.UI.Page
    {
		    protected void Page_Load(object sender, EventArgs e)
        {
          //产生验证码
          Random rd = new Random();
          //产生1000到9000之间的随机整数
          string strVCode = rd.Next(1000, 9000).ToString();
          Session["MEMBER_LOGIN_IMAGEVERIFYCODE"] = strVCode;
          //产生验证码,数量为4
          string strCode = "2,3,4,5,6,8,9,A,B,C,D,E,F,G,H,J,K,M,N,P,R,S,U,W,X,Y";
          string vCode = CreateRandomCode(strCode, 4);
          // The session value written here is the string passed to CreateImage, so the stored code
          // matches what the picture shows.
          Session["MEMBER_LOGIN_IMAGEVERIFYCODE"] = vCode;

          //建立图片
          
          CreateImage(vCode, HttpContext.Current);
        }
        

        /// <summary>
        /// 生成验证码数字
        /// </summary>
        /// <param name="charset">字符集</param>
        /// <param name="n">验证码长度</param>
        /// <returns>验证码</returns>
        private string CreateRandomCode(string charset, int n)
        {
            // The list is split on commas, so each item is one candidate character and range
            // counts the items.
            string[] set = charset.Split(',');

            string vcode = "";
            int range = set.Length;
            // value holds the previous index, and starting at -1 means the first pick can never
            // match it.
            int value = -1;

            for (int i = 0; i < n; i++)
            {
                int number = NextSecureInt(range - 1);
                // If the same index comes up twice in a row, the whole code is thrown away and
                // built again by recursion, so no character follows itself; for example a draw of
                // A then A discards the partial code.
                if (value == number)
                {
                    return CreateRandomCode(charset, n);
                }

                value = number;
                vcode += set[number];
            }
            return vcode;
        }

        /// <summary>
        /// 生成 0 到 maxValue（不含）之间的随机整数
        /// </summary>
        private static int NextSecureInt(int maxValue)
        {
            // A non-positive bound yields 0, so a one-item list always gives index 0.
            if (maxValue <= 0)
                return 0;
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            // Four random bytes form an unsigned integer reduced modulo maxValue; for example a
            // raw value of 1000 with maxValue 25 gives 0.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
        }

        /// <summary>
        /// 生成图片
        /// </summary>
        /// <param name="checkCode">验证码</param>
        private void CreateImage(string checkCode, HttpContext context)
        {

            // Each character gets 16 pixels, so a four-character code makes a 64 by 38 image.
            int iwidth = checkCode.Length * 16;


            System.Drawing.Bitmap image = new System.Drawing.Bitmap(iwidth, 38);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
            System.Drawing.Font f = new System.Drawing.Font("Arial", 14, (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic));//字体
            System.Drawing.Brush b = new System.Drawing.SolidBrush(System.Drawing.Color.Black);//字体颜色
            g.Clear(System.Drawing.Color.White);
            g.DrawString(checkCode, f, b, 0, 7);
            System.Drawing.Pen linePen = new System.Drawing.Pen(new System.Drawing.SolidBrush(System.Drawing.Color.Gray), 0);
            Random rand = new Random();
            //画图片的干扰线
            for (int i = 0; i < 5; i++)
            {
                int startX = rand.Next(image.Width);
                int startY = rand.Next(image.Height);
                int endX = rand.Next(image.Width);
                int endY = rand.Next(image.Height);

                g.DrawLine(linePen, startX, startY, endX, endY);
            }
            for (int i = 0; i < 30; i++)
            {
                int x = rand.Next(image.Width);
                int y = rand.Next(image.Height);

                image.SetPixel(x, y, System.Drawing.Color.Gray);
            }
            // The border ends at Width-1 and Height-1 because those are the last pixel column and
            // row; Width itself would fall outside the bitmap.
            g.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.FromArgb(186, 199, 210)), 0, 0, image.Width - 1, image.Height - 1);//画图片的边框
            MemoryStream ms = new MemoryStream();
            image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);

            context.Response.ClearContent();
            context.Response.ContentType = "image/Jpeg";
            context.Response.BinaryWrite(ms.ToArray());

            // Graphics and bitmap are released before Response.End, because End stops the request
            // and later code would not run.
            g.Dispose();
            image.Dispose();
            context.Response.End();

        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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
