/*
 * Saves one uploaded banner image into a PC or a mobile banner folder under the site root and
 * passes the saved name to the page's onUploaded script. Page_Load stores the type query value in
 * a field. UpLoad, the button handler, runs after Page_Load on the same request and uses that
 * field to choose both the folder and the number handed to the script. The file is checked for a
 * name and an allowed image extension, renamed to a time stamp plus that extension and saved; each
 * failure writes lblUploadInfo and returns.
 */
using System;

using System.Collections.Generic;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Utils;
using System.IO;
using PRINENOR.Modules.Membershop.Core.Business;

namespace PRINENOR.Modules.Membershop.mycenter
{
    /// <summary>
    /// mycenter_mobile_uploadbanner 的摘要说明
    /// </summary>
    public partial class mycenter_mobile_uploadbanner : BasePage_Edit
    {

        /// <summary>
        /// Only "1" selects the PC branch; null, empty or any other value is treated as mobile
        /// throughout UpLoad.
        /// </summary>
        private string type = "";

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected System.Web.UI.HtmlControls.HtmlInputFile upFileObj;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label lblUploadInfo;


        protected void Page_Load(object sender, EventArgs e)
        {

            //1表示pc版 2表示mobilehtml5
            type = Request.QueryString["type"];

        }

        public void UpLoad(object sender, EventArgs e)
        {
            // On success this text is left in place, since only the failure paths replace it.
            lblUploadInfo.Text = "上传中……";
            string _FileSrc = upFileObj.PostedFile.FileName;

            // Without a chosen file the name is empty, so the handler stops before any extension
            // or folder work.
            if (_FileSrc == "" || _FileSrc == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] allowSuffix = { "gif", "jpg", "jpeg", "bmp", "png" };//上传文件的允许后缀 

            //处理前台选择的文件名
            string tempfilename = _FileSrc.Remove(0, _FileSrc.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowSuffix, tempfilename) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //命名文件前缀
            string _nowTime = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);

            // As in the extension check, nothing of the client's file name survives except the
            // lowercased extension.
            _FileSrc = _nowTime + "." + tempfilename;
            string _FilePath = _FileSrc;

            string storageRootFolder;
            string uploadFolder;
            string phyPath;

            try
            {
                #region 保存文件

                //上传文件
                storageRootFolder = null;
                if (type == "1")
                {
                    // The type chooses the folder; both are site-root paths mapped to disk.
                    storageRootFolder = Server.MapPath("/resources/pics/mycenter/pc/banners");
                }
                else
                {
                    storageRootFolder = Server.MapPath("/resources/pics/mycenter/mobile/banners");
                }

                uploadFolder = storageRootFolder;

                // uploadFolder is the mapped path itself, so a single backslash joins it to the
                // new name.
                phyPath = uploadFolder + "\\" + _FileSrc;

                //检查文件夹路径是否存在，如果不存在则创建
                if (!System.IO.Directory.Exists(uploadFolder))
                {
                    System.IO.Directory.CreateDirectory(uploadFolder);
                }

                upFileObj.PostedFile.SaveAs(phyPath);

                #endregion
            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            string tempResults = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), tempResults))
            {
                // The callback receives 1 for PC or 2 for mobile, together with the saved name.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded(" + (type == "1" ? "1" : "2") + ",'" + _FilePath + "');</script>");
            }
        }

    }
}
