/*
 * Serves a login verification image. A four-character code is drawn from a fixed character set
 * using a cryptographic generator and stored in the session. CreateImage then draws it as a JPEG
 * with noise lines and dots and writes that JPEG as the whole response. The session value must be
 * set before CreateImage runs, because CreateImage ends the response.
 */
using System;
using System.Web;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;

namespace PRINENOR.Modules.MycenterMobile
{
	/// <summary>
	/// vfyimage 的摘要说明。
	/// </summary>
	public partial class login_vfyimage : System.Web.UI.Page
	{
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			Random ran = new Random();
			this.Session["MEMBER_LOGIN_IMAGEVERIFYCODE"] = ran.Next(1000, 9000).ToString();

			string charset= "2,3,4,5,6,8,9,A,B,C,D,E,F,G,H,J,K,M,N,P,R,S,U,W,X,Y";
			string verifyCode = CreateRandomCode(charset,4);
			// The session holds the same string the image shows, so the two always match for this
			// request.
			this.Session["MEMBER_LOGIN_IMAGEVERIFYCODE"] = verifyCode;
			CreateImage(verifyCode, HttpContext.Current);
		}

		private string CreateRandomCode(string charset,int n)
		{
			string[] charArray =charset.Split( ',');
			string code = "";
			int charIndex = -1;
			byte[] buffer = new byte[4];
			using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
			{
				for (int i = 0; i < n; i++)
				{
					rng.GetBytes(buffer);
					// Four random bytes become an unsigned integer reduced modulo Length-1. With
					// this 26-entry set that is modulo 25, giving indexes 0 to 24.
					int index=(int)(BitConverter.ToUInt32(buffer, 0) % (uint)(charArray.Length-1));
					//---如果随机数与上一个数想立，则重新递归调用取得随机数
					if(charIndex==index)
					{
						// If an index repeats the one before it, the whole code is restarted with
						// a fresh call, so adjacent characters always differ. For example, indexes
						// 3, 7, 7 discard "5A" and start over.
						return CreateRandomCode(charset,n);
					}
					charIndex= index;
					code +=charArray[index];
				}
			}
			return code;
		}

		private void CreateImage(string checkCode,HttpContext context)
		{
			// The image is 16 pixels wide per character, so a 4-character code gives a 64 by 38
			// image.
			int iwidth = (int)(checkCode.Length * 16); //设置图片宽度
			Bitmap image = new Bitmap(iwidth, 38); //新建一个位图

            Graphics gPort = Graphics.FromImage(image);//画板
            Font f = new Font("Arial", 14, (FontStyle.Bold | FontStyle.Italic));//字体

			Brush b = new SolidBrush(Color.Black);
			gPort.Clear(Color.White);
			gPort.DrawString(checkCode, f, b, 0, 7);

			Pen linePen = new Pen(Color.Gray, 0);
			Random rand = new Random();
			//画图片的背景噪音线
			for (int i = 0; i < 5; i++)
			{
				int x1 = rand.Next(image.Width);
				int y1 = rand.Next(image.Height);
				int x2 = rand.Next(image.Width);
				int y2 = rand.Next(image.Height);
				gPort.DrawLine(linePen, x1, y1, x2, y2);
			}

			//画图片的背景噪音点
			for (int i = 0; i < 30; i++)
			{
				int x = rand.Next(image.Width);
				int y = rand.Next(image.Height);
				image.SetPixel(x, y, Color.Gray);
			}
			gPort.DrawRectangle(new Pen(Color.FromArgb(186, 199, 210)), 0, 0, image.Width - 1, image.Height - 1);

            MemoryStream memoryStream = new MemoryStream();
            image.Save(memoryStream, ImageFormat.Jpeg);
			context.Response.ClearContent();
			context.Response.ContentType = "image/Jpeg";
			context.Response.BinaryWrite(memoryStream.ToArray());
			gPort.Dispose();
			image.Dispose();
			// Ends the response after the JPEG bytes so no page markup follows them.
			context.Response.End();
		}


		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{

		}
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
	}
}
