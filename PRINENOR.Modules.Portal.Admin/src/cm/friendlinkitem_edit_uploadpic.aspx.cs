/*
 * Accepts one image upload for a friend-link item and checks its extension against a fixed list of
 * image types. It saves the file under the friend-link physical root with a timestamp name, then
 * reports the stored name back to the browser through a startup script that calls onUploaded.
 * Page_Load does nothing and all the work happens in UpLoad. UpLoad writes progress and errors to
 * lblUploadInfo and returns early on each failure, so the script is registered only after the file
 * has been saved.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Globalization;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Config;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkitem_edit_uploadpic : BasePage_Edit
    {
        #region [ Page_Load ]

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        #endregion


        #region [ 上传 ]

        public void UpLoad(Object sender, EventArgs e)
        {

            this.lblUploadInfo.Text = "上传中……";

            string filepath = this.upFileObj.PostedFile.FileName;
            int fileLen = this.upFileObj.PostedFile.ContentLength;

            if (filepath == "" || filepath == null)
            {
                this.lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            #region [ 设置允许上传的图片文件格式 ]

            string[] filetype = new string[5] { "gif", "jpg", "jpeg", "bmp", "png" };
            // Takes everything after the last dot and lower-cases it, so "Logo.PNG" gives "png".
            // With no dot, LastIndexOf returns -1 and nothing is removed, so the whole name would
            // have to match an entry to pass.
            string fileExt = filepath.Remove(0, filepath.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(filetype, fileExt) == -1)
            {
                this.lblUploadInfo.Text = "文件格式错误!";
                return;
            }


            #endregion



            // The client file name is dropped and only its extension is kept. The new name is
            // fourteen digits of local time down to the second, then the extension. Two uploads
            // with the same extension in the same second get the same name.
            filepath = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + fileExt;
            string fileName = filepath;

            try
            {
                string friendlinkPhyRoot = ResourceConfig.GetFriendlinkPhyRootFolder();

                string dirPath = friendlinkPhyRoot + "\\";
                string savePath = dirPath + "\\" + filepath;
                if (!Directory.Exists(dirPath)) { Directory.CreateDirectory(dirPath); }
                upFileObj.PostedFile.SaveAs(savePath);

            }
            catch (Exception ex)
            {
                this.lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }


            #region [ 上传完后，关闭并向父页面传值 ]
            string js = "onUploaded";
            // The parent receives fileName, which is the timestamped stored name and not the
            // client path.
            if (!Page.ClientScript.IsStartupScriptRegistered(GetType(), js))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "", "<script>" + "onUploaded('" + fileName + "');" + "</script>");
            }
            #endregion
        }

        #endregion
    }
}
