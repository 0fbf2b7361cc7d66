/*
 * Generates a verification-code image. The caller names a session key in the query string. A
 * four-character code is drawn from a fixed character set with a cryptographic random source and
 * stored in Session under that key for later comparison. It is then rendered as a small noisy JPEG
 * written straight to the response. A session-held dictionary records the code this page last
 * issued for each key, and CanUseSessionKey uses it so the page writes only to keys that are empty
 * or still hold its own code.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;  
using System.IO;  
using System.Drawing.Imaging;  
using System.Security.Cryptography;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Shop.Core.Models;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    /// <summary>
    /// 验证码
    /// </summary>
    public class vfyImage : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        string sessionKey = "";
        string vfyCode = "";

        /// <summary>
        /// Session name of the issued-codes dictionary; it may not itself be used as a code key.
        /// </summary>
        private const string IssuedCodesName = "vfyImage.IssuedCodes";

        protected void Page_Load(object sender, EventArgs e)
        {
            sessionKey = Request.QueryString["key"];
            // A missing key, or one holding some other session value, gets status 400 and no
            // image.
            if (string.IsNullOrEmpty(sessionKey) || !CanUseSessionKey(sessionKey))
            {
                Response.StatusCode = 400;
                Response.End();
                return;
            }

            Random rd = new Random();
            Session[sessionKey] = rd.Next(1000, 9000).ToString();

            string charset = "2,3,4,5,6,8,9,A,B,C,D,E,F,G,H,J,K,M,N,P,R,S,U,W,X,Y";
            string authstring = CreateRandomCode(charset, 4);
            // The code is stored under the caller's key for checking and in the issued dictionary
            // so a later request may replace it.
            Session[sessionKey] = authstring;
            ((Dictionary<string, string>)Session[IssuedCodesName])[sessionKey] = authstring;

            // CreateImage ends the response itself.
            CreateImage(authstring, System.Web.HttpContext.Current);
        }


        private bool CanUseSessionKey(string key)
        {
            if (key == IssuedCodesName) { return false; }
            Dictionary<string, string> issued = Session[IssuedCodesName] as Dictionary<string, string>;
            // Created on first use, which also makes sure the cast in Page_Load finds a
            // dictionary.
            if (issued == null)
            {
                issued = new Dictionary<string, string>();
                Session[IssuedCodesName] = issued;
            }
            // An empty key is free; a key in use is allowed only when it holds a string equal to
            // the code last issued for it, as when the image is requested again.
            object current = Session[key];
            if (current == null) { return true; }
            string last;
            return issued.TryGetValue(key, out last) && current is string && (string)current == last;
        }

        private String CreateRandomCode(String charset, int n)
        {
            String[] charSet = charset.Split(new char[] { ',' });
            String code = "";
            int charOld = -1;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                for (int i = 0; i < n; i++)
                {
                    int r = NextIndex(rng, charSet.Length - 1);
                    // Two identical characters in a row restart the whole code, so no character
                    // ever follows itself.
                    if (charOld == r) { return CreateRandomCode(charset, n); }
                    charOld = r;
                    code += charSet[r];
                }
            }
            return code;
        }

        private static int NextIndex(RandomNumberGenerator rng, int max)
        {
            if (max <= 0) { return 0; }
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            // Reduces four random bytes modulo max, giving an index from 0 to max-1; a max of 0 or
            // less returns 0.
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)max);
        }

        //数字加字母
        private void CreateImage(string checkCode, HttpContext context)
        {            
            // Width is 16 pixels per character, e.g. a four-character code gives a 64 × 32 image.
            int iwidth = checkCode.Length * 16;  
            System.Drawing.Bitmap image = new System.Drawing.Bitmap(iwidth, 32);  
            Graphics g = Graphics.FromImage(image);  
            Font f = new System.Drawing.Font("Arial", 14, (FontStyle.Bold | FontStyle.Italic));  
            Brush b = new System.Drawing.SolidBrush(Color.Black);  

            g.Clear(Color.White); 
            g.DrawString(checkCode, f, b, 0, 4);  
            Pen linepen = new Pen(Color.Gray, 0);   
            //画5条随机线  
            Random rand = new Random();  
            int x1, x2, y1, y2;
            // Five gray lines and then thirty gray pixels are placed at random positions over the
            // text.
            for (int i = 0; i < 5; i++)  
            {  
                    x1 = rand.Next(image.Width);  
                    y1 = rand.Next(image.Height);  
                    x2 = rand.Next(image.Width);  
                    y2 = rand.Next(image.Height);  
                    g.DrawLine(linepen, x1, y1, x2, y2);  
            }  
            //画30个噪点  
            int x3, y3;
            for (int i = 0; i < 30; i++)  
            {  
                    x3 = rand.Next(image.Width);  
                    y3 = rand.Next(image.Height);  
                    image.SetPixel(x3, y3, Color.Gray);  
            }  
            // The border is drawn at width-1 and height-1 so it stays inside the bitmap.
            g.DrawRectangle(new Pen(Color.FromArgb(186, 199, 210)), 0, 0,  
                    image.Width - 1, image.Height - 1);  
            MemoryStream ms = new MemoryStream();  
            image.Save(ms, ImageFormat.Jpeg);  
            // Clearing the content first removes any page output, so only the JPEG bytes are sent.
            context.Response.ClearContent();  
            context.Response.ContentType = "image/Jpeg";  
            context.Response.BinaryWrite(ms.ToArray());  
            g.Dispose();  
            image.Dispose();  
            // Response.End stops page processing so no HTML is rendered after the image.
            context.Response.End(); 
        }  


        #region Web 窗体设计器生成的代码

        /// <summary>
        /// InitializeComponent runs before base.OnInit raises the Init event.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的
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
