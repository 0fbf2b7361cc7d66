/*
 * Takes an image posted from the page and keeps the original under a src folder. It then writes a
 * 301 by 301 thumbnail under the same generated name in the photo folder and passes the new file
 * name to page script. UpLoad checks that a file name was given and that its extension is one of
 * five image types. It builds a unique name from the current time and a GUID, creates the folders
 * when missing and calls PicOpr.CreateThumPic. Each failure sets lblUploadInfo and returns before
 * the script is registered.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;
using System.IO;
using System.Globalization;

namespace PRINENOR.Modules.ObneVel.member
{
    public class member_uploadphoto : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected HtmlInputFile upFileObj;
        protected Button Button1;
        protected Label lblUploadInfo;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";

            string fileP = upFileObj.PostedFile.FileName;

            if (fileP == "" || fileP == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            string[] allow = { "gif", "jpg", "jpeg", "bmp", "png" };
            //文件后缀
            string suffix = fileP.Remove(0, fileP.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allow, suffix) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //创建图片文件名
            fileP = System.DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "_" + Guid.NewGuid().ToString("N") + "." + suffix;
            string photoFileName = fileP;

            int tw = 301, th = 301;

            try
            {
                // A path starting with "/" is mapped from the site root, whatever folder this page
                // sits in.
                string iPath = Server.MapPath("/resources/pics/member/photo");

                string srcPath = iPath + @"\src";
                string srcFullPath = srcPath + @"\" + fileP;

                string iPath_m = iPath;
                string iPath_m_Full = iPath_m + @"\" + photoFileName;

                if (!Directory.Exists(srcPath))
                {
                    Directory.CreateDirectory(srcPath);
                }
                if (!Directory.Exists(iPath_m))
                {
                    Directory.CreateDirectory(iPath_m);
                }

                //检查完后上传文件到服务器上保存
                upFileObj.PostedFile.SaveAs(srcFullPath);

                // CreateThumPic reads the saved original, so SaveAs has to run first.
                PicOpr.CreateThumPic(srcFullPath, iPath_m_Full, tw, th, suffix,string.Empty);
            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }
            string key = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), key))
            {
                // Calls the client function onUploaded with the stored file name once the save and
                // thumbnail have both succeeded.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>" + key + "('" + photoFileName + "');</script>");
            }
        }
    }
}
