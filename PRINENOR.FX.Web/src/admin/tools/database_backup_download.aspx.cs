/*
 * Streams one stored database backup file to the browser as an attachment, chosen by the backupID
 * query value. Page_Load reads backupID on every request, postbacks included. On first load it
 * also shows the record's ID, date and length. btnDownload_Click loads the record again, checks
 * that the file is still on disk, logs the download for every account except administrator, then
 * copies the file bytes into the response and ends it.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Business;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.Utils;

namespace PRINENOR.FX.Web.admin.tools
{
    /// <summary>
    /// 数据库备份下载
    /// </summary>
    public partial class database_backup_download : BasePage_Admin_Edit
    {
        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.WebControls.Label lblBackupID;
        protected System.Web.UI.WebControls.Label lblBackupDate;
        protected System.Web.UI.WebControls.Label lblBackupLength;
        protected System.Web.UI.WebControls.Button btnDownload;

        #endregion


        #region 字段

        /// <summary>
        /// Set in Page_Load on every request; Page_Load runs before the button's click event, so
        /// btnDownload_Click can rely on it.
        /// </summary>
        private int backupID;

        #endregion


        #region 页面初始化、参数传递、权限验证

        /// <summary>
        /// 页面初始加载
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            backupID = context.GetIntFromQueryString("backupID");
            // -1 is the value treated as a missing or invalid backupID; Response.End stops the
            // request so nothing below runs.
            if (backupID == -1)
            {
                Response.Write("参数[backupID]的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                DatabaseBackup backup = new DatabaseBackup();
                DatabaseBackupInfo model = backup.GetEntity(backupID);

                lblBackupID.Text = model.RID.ToString();
                lblBackupDate.Text = model.Backup_Date.ToString("yyyy-MM-dd HH:mm");
                lblBackupLength.Text = model.Backup_Length;
            }
        }

        protected void btnDownload_Click(object sender, System.EventArgs e)
        {
            DatabaseBackup backup = new DatabaseBackup();
            DatabaseBackupInfo model = backup.GetEntity(backupID);

            // A record whose RID is 0 is treated the same as no record at all.
            if (model == null || model.RID == 0)
            {
                JsHelper.Alert_Back("该备份不存在或者已经被删除!");
                return;
            }
            if (!File.Exists(model.Backup_Path))
            {
                JsHelper.Alert_Back("备份文件不存在或者已经被删除!");
                return;
            }

            // Downloads by the administrator account are never logged. A failure while logging is
            // written to the system log and does not stop the download.
            if (this.UserID != "administrator")
            {
                try
                {
                    DatabaseBackupDownloadLogInfo logModel = new DatabaseBackupDownloadLogInfo();
                    logModel.Backup_ID = model.RID;
                    logModel.Operator_Code = this.EmployeeID;
                    logModel.Operator_Name = this.EmployeeName;
                    logModel.Download_Date = DateTime.Now;
                    logModel.Download_IP = PRINENOR.Utils.Net.GetClientIP();
                    new DatabaseBackupDownloadLog().Add(logModel);
                }
                catch (Exception ex)
                {
                    SystemLog.Error(Request.CurrentExecutionFilePath, "记录数据库备份下载日志(日志ID:" + backupID.ToString() + ")失败：" + ex.Message);
                }
            }

            Response.Clear();
            Response.ContentType = "application/octet-stream";
            Response.ContentEncoding = System.Text.Encoding.UTF8; //自定义报头以防汉字名乱码
            Response.AppendHeader("Content-Disposition", "attachment;filename=" + Server.UrlPathEncode(model.Backup_Name));
            FileStream objFileStream = File.OpenRead(model.Backup_Path);
            // With buffering off, CopyTo sends the file as it reads it instead of holding the
            // whole backup in memory first.
            Response.BufferOutput = false;
            objFileStream.CopyTo(Response.OutputStream);
            objFileStream.Close();

            // Ending the response keeps the page's own HTML from being appended after the file
            // bytes.
            Response.End();
        }
        #endregion
    }
}
