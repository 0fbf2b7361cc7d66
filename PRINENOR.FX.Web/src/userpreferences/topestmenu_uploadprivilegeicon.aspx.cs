/*
 * Accepts an icon image for a top-level menu entry, stores it in the configured icon folder and
 * writes its web path into that menu's record. Page_Load reads the menu ID and name from the query
 * string, and UpLoad later uses the ID to find the record. UpLoad rejects an empty file name, an
 * extension outside the allow list, or an image that is not 70 by 70 pixels. Each rejection writes
 * a message to lblUploadInfo and stops. After a successful save, a startup script passes the new
 * file name to the client-side onUploaded function.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Drawing;          // Image

using PRINENOR.FX.Web;
using PRINENOR.FX.Core.Business.UserPreference;
using PRINENOR.FX.Core.Model.UserPreference;

namespace PRINENOR.FX.Web.userpreferences
{
    public partial class topestmenu_uploadprivilegeicon : PRINENOR.FX.WebBase.BasePage_Admin_Edit
    {
        /// <summary>
        /// 菜单名
        /// </summary>
        public string menuName;

        /// <summary>
        /// 顶层菜单ID
        /// </summary>
        private int menuID;

        protected void Page_Load(object sender, System.EventArgs e)
        {

            // This runs on every request, including the postback that raises UpLoad, so the query
            // string must still carry menuID for the record lookup.
            menuID = context.GetIntFromQueryString("menuID");

            menuName = context.GetStringFromQueryString("menuName");
        }

        /// <summary>
        /// 用户点击上传按钮时，保存上传的图片文件，并把路径记录到菜单记录中
        /// </summary>
        public void UpLoad(Object sender, EventArgs e)
        {

            lblUploadInfo.Text = "上传中……";
            string filePath = upFileObj.PostedFile.FileName;
            int fileLength = upFileObj.PostedFile.ContentLength;
            if (filePath == "" || filePath == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] allowTypes ={ "gif", "jpg", "jpeg", "bmp", "png" };//被允许的文件类型
            // The extension is the text after the last dot, lowercased, so "Logo.PNG" gives "png".
            // A name with no dot is kept whole and then fails the allow list.
            string ExtName = filePath.Remove(0, filePath.LastIndexOf(".") + 1).ToLower();

            if (Array.IndexOf(allowTypes, ExtName) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            //如果是图片则判断其尺寸是否为70*70
            var minWidth = 70;
            // Each minimum equals its maximum, so only an image of exactly 70×70 passes.
            var maxWidth = 70;
            var minHeight = 70;
            var maxHeight = 70;
                        
            // This repeats the allow list, so every file that reaches here is decoded and
            // measured.
            if (ExtName == "jpg" || ExtName == "jpeg" || ExtName == "gif" || ExtName == "png" || ExtName == "bmp")
            {
                var img = System.Drawing.Image.FromStream(upFileObj.PostedFile.InputStream);

                if ((img.Width < minWidth || img.Width > maxWidth) || (img.Height < minHeight || img.Height > maxHeight)) //如果图片宽、高超出范围

                {

                    lblUploadInfo.Text = "图片尺寸不符合要求（图片尺寸必须为：70×70px）!";

                    return;

                }
            }

            // The stored name is the employee ID, an underscore, a yyyyMMddHHmmss timestamp, a dot
            // and the extension.
            filePath = EmployeeID + "_" + DateTime.Now.ToString("yyyyMMddHHmmss",System.Globalization.CultureInfo.InvariantCulture) + "." + ExtName;
            
            string pngName = filePath;


            try
            {

                var photoWebPath = PRINENOR.FX.Core.Config.ResourceConfig.GetTopestMenuIconRootFolder();

                // MapPath turns the configured virtual folder into a physical folder for saving,
                // while the record keeps the virtual form.
                string dateFolder = Server.MapPath(photoWebPath); 
                
                string photoServerFolder = dateFolder + @"\";

                string SaveFilePath = photoServerFolder + "\\" + filePath;


                if (!System.IO.Directory.Exists(photoServerFolder))
                {
                    System.IO.Directory.CreateDirectory(photoServerFolder);//创建文件夹
                }

                upFileObj.PostedFile.SaveAs(SaveFilePath);


                //更新菜单记录中对应的字段值
                var topestMenu = new TopestMenu();

                var entity = topestMenu.GetEntity(menuID);
                // The path is written only for an existing record with a nonzero RID; otherwise
                // the saved file is left unreferenced.
                if (entity != null && entity.RID != 0)
                {
                    entity.MenuIcon = photoWebPath + "/" + filePath;
                    topestMenu.Update(entity);
                }
               
            }
            catch (Exception exp)
            {
                // Returning here skips the client callback, so the page only shows the error text.
                lblUploadInfo.Text = "上传失败：" + exp.Message;
                return;
            }

            //调用客户端函数，通知客服端上传操作已完成
            string startupScriptKey = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(GetType(), startupScriptKey))
            {
                Page.ClientScript.RegisterStartupScript(GetType(), "", "<script>onUploaded('" + pngName + "');</script>");
            }
        }
    }
}
