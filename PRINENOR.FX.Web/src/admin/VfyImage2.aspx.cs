/*
 * Generates a four-character verification code, stores it in session under
 * OPERATOR_LOGIN_IMAGEVERIFYCODE, and returns it drawn as a noisy JPEG. Page_Load picks characters
 * through CreateRandomCode, which draws indices from a shared cryptographic generator via
 * NextCodeIndex, then hands the string to CreateImage. CreateImage replaces the response body with
 * the image and ends the response, so it must be the last step.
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
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;


namespace PRINENOR.FX.Web.admin
{
	public class VfyImage2 : System.Web.UI.Page
	{
		protected HtmlForm Form1;

		private static readonly System.Security.Cryptography.RandomNumberGenerator codeRng = System.Security.Cryptography.RandomNumberGenerator.Create();

		private string vfyCode = "";
		protected void Page_Load(object sender, EventArgs e)
		{
			Random r = new Random();
			Session["OPERATOR_LOGIN_IMAGEVERIFYCODE"] = r.Next(1000, 9000).ToString();
				string charSet = "2,3,4,5,6,8,9,A,B,C,D,E,F,G,H,J,K,M,N,P,R,S,U,W,X,Y";
				string strCode = this.CreateRandomCode(charSet, 4);
				Session["OPERATOR_LOGIN_IMAGEVERIFYCODE"] = strCode;
				this.CreateImage(strCode, System.Web.HttpContext.Current);


		}

		/// <summary>
		/// Returns a value in 0..maxValue-1 by reading four random bytes as an unsigned int and
		/// taking it modulo maxValue; a non-positive bound yields 0.
		/// </summary>
		private static int NextCodeIndex(int maxValue)
		{
			if (maxValue <= 0)
			{
				return 0;
			}
			byte[] buffer = new byte[4];
			// The generator is static and shared by all concurrent requests, so reads from it are
			// serialized.
			lock (codeRng)
			{
				codeRng.GetBytes(buffer);
			}
			return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
		}

		private string CreateRandomCode(string charset, int n)
		{
			string[] allCharArray = charset.Split(',');
			string randomCode = "";
			int lastIndex = -1;

			for (int i = 0; i < n; i++)
			{
				// With the 26-entry set, the bound is 25, so indices run 0 through 24.
				int index = NextCodeIndex(allCharArray.Length - 1);
				// A repeat of the previous index restarts the whole code through recursion, so
				// adjacent characters always differ.
				if (lastIndex == index)
				{
					return CreateRandomCode(charset, n);
				}
				lastIndex = index;
				randomCode += allCharArray[index];
			}
			return randomCode;
		}
		private void CreateImage(string checkCode, HttpContext context)
		{


			// Allows 16 pixels per character, so four characters give a 64 by 38 bitmap.
			int iwidth = (int)(checkCode.Length * 16);
			System.Drawing.Bitmap image = new System.Drawing.Bitmap(iwidth, 38);
			Graphics g = Graphics.FromImage(image);
			Font f = new System.Drawing.Font("Arial", 14, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			Brush b = new System.Drawing.SolidBrush(Color.Black);
			g.Clear(Color.White);
			g.DrawString(checkCode, f, b, 0, 7);

			Pen blackPen = new Pen(Color.Gray, 0);
			Random rand = new Random();
			for (int i = 0; i < 5; i++)
			{
				int x1 = rand.Next(image.Width);
				int y1 = rand.Next(image.Height);
				int x2 = rand.Next(image.Width);
				int y2 = rand.Next(image.Height);
				g.DrawLine(blackPen, x1, y1, x2, y2);
			}
			for (int i = 0; i < 30; i++)
			{
				int x = rand.Next(image.Width);
				int y = rand.Next(image.Height);
				image.SetPixel(x, y, Color.Gray);
			}
			//画图片的边框线
			g.DrawRectangle(new Pen(Color.FromArgb(186, 199, 210)), 0, 0, image.Width - 1, image.Height - 1);
			System.IO.MemoryStream ms = new System.IO.MemoryStream();

			image.Save(ms, ImageFormat.Jpeg);
			context.Response.ClearContent();
			context.Response.ContentType = "image/Jpeg";
			context.Response.BinaryWrite(ms.ToArray());
			// Disposed before End because End aborts the request thread, and nothing after it
			// would run.
			g.Dispose();
			image.Dispose();
			context.Response.End();

		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
