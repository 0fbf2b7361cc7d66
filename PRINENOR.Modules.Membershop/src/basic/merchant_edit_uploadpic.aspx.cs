/*
 * Handles a merchant photo upload. UpLoad checks that a file was chosen and that its extension is
 * one of five image types, then renames it to a timestamp. It saves the file under the folder
 * given by ResourceConfig.GetMerchantPhotoPhyRootFolder and registers a startup script that calls
 * the client function onUploaded with the new file name. Progress and errors are shown in
 * lblUploadInfo.
 */
using System;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.basic
{
    public class merchant_edit_uploadpic : BasePage_Edit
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
            string fileName = this.upFileObj.PostedFile.FileName;

            if (fileName == "" || fileName == null)
            {
                lblUploadInfo.Text = "请指定要上传的文件!";
                return;
            }

            string[] fileFormat = { "gif", "jpg", "jpeg", "bmp", "png" };
            // The extension is the text after the last dot, lowercased, so "Photo.JPG" gives
            // "jpg". A name with no dot makes LastIndexOf return -1, so Remove(0, 0) keeps the
            // whole name, which then normally fails the list check.
            string format = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();

            if (Array.IndexOf(fileFormat, format) == -1)
            {
                lblUploadInfo.Text = "文件格式错误!";
                return;
            }

            // The stored name is a yyyyMMddHHmmss timestamp formatted with the invariant culture,
            // plus the checked extension; the user's own file name is dropped.
            fileName = DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + "." + format;
            
            // Only the bare file name is sent to the browser, never the physical path.
            string webFilePath = fileName;

            string tempDirPhyPath;
            string uploadDirPhyPath;
            string uploadFilePhyPath;
            //上传文件
            try
            {
                // Any failure while resolving the folder, creating it or writing the file is
                // caught below and shown as the upload message.
                tempDirPhyPath = ResourceConfig.GetMerchantPhotoPhyRootFolder();
                uploadDirPhyPath = tempDirPhyPath + @"\";

                uploadFilePhyPath = uploadDirPhyPath + @"\" + fileName;

                //处理物理路径
                if (!System.IO.Directory.Exists(uploadDirPhyPath))
                {
                    System.IO.Directory.CreateDirectory(uploadDirPhyPath);
                }

                this.upFileObj.PostedFile.SaveAs(uploadFilePhyPath);
            }
            catch (Exception ex)
            {
                lblUploadInfo.Text = "上传失败：" + ex.Message;
                return;
            }

            string key = "onUploaded";
            if (!Page.ClientScript.IsStartupScriptRegistered(this.GetType(), key))
            {
                // onUploaded receives the timestamp file name, so the client script can refer to
                // the stored photo by that name.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "", "<script>onUploaded('" + webFilePath + "');</script>");
            }

        }
    }
}
