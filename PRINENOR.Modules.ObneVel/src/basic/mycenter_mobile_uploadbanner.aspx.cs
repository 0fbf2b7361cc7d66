/*
 * Handles an image upload from the upFileObj input. It checks that a file was chosen and that its
 * extension is one of five image types. It then saves the file under a timestamped name in the
 * mobile banners folder and shows the progress or error in lblUploadInfo. On success it emits a
 * startup script that calls the client function onUploaded with the new file name.
 */
using System;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;
using System.IO;
using System.Globalization;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class mycenter_mobile_uploadbanner : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public void UpLoad(object sender, EventArgs e)
        {
            lblUploadInfo.Text = "上传中……";
            //连接地址
            string url = upFileObj.PostedFile.FileName;

            // An empty name means no file was posted, so the message is shown and nothing is
            // saved.
            if (url == "" || url == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }
            string[] arrType = { "gif", "jpg", "jpeg", "bmp", "png" };
            // Keeps the text after the last dot, lower-cased, so "Photo.JPG" gives "jpg"; a name
            // with no dot yields the whole name, which then fails the type check.
            string types = url.Remove(0, url.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(arrType, types) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }
            // The saved name is a 14-digit timestamp plus the checked extension; the client's own
            // file name is dropped.
            url = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + types;

            string address = url;

            string _uploadpath, _path, _filepath;

            try
            {
                //连接地址路径
                _path = Server.MapPath("/resources/pics/mycenter/mobile/banners");
                _uploadpath = _path + "\\";
                _filepath = _uploadpath + url;
                // The folder is created on first use, so the save does not fail on a missing
                // directory.
                if (!Directory.Exists(_uploadpath))
                {
                    Directory.CreateDirectory(_uploadpath);
                }
                upFileObj.PostedFile.SaveAs(_filepath);
            }
            catch (Exception ex)
            {
                // A failure in mapping, creating or saving ends the upload with the exception
                // text, and no client script is registered.
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            //上传完毕，向客户端注册onUploaded，将文件名返回
            ClientScriptManager cs = Page.ClientScript;
            string js = "onUploaded";
            if (!cs.IsStartupScriptRegistered(this.GetType(), js))
            {
                // address holds only the generated file name, not the server path, so that is all
                // the client receives.
                cs.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + address + "');</script>");
            }
        }
    }
}
