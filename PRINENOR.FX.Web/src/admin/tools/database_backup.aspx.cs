/*
 * Backs up the configured SQL Server database to a .bak file named by timestamp, or shows the
 * newest backup record. Page_Load checks the act query value: backupDatabase runs BackupDatabase
 * and answers through ResponseOk or ResponseError. Without act, the first GET loads the newest
 * backup entity into lastBackupInfo. BackupDatabase takes the database name from the connection
 * string and resolves the backup folder. It then runs a BACKUP DATABASE command, sizes the file
 * with FormatFileLength and records the backup through DatabaseBackup.Add.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core.Config;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Business;
using System.IO;


namespace PRINENOR.FX.Web.admin.tools
{
    public partial class database_backup : BasePage_Admin_Edit
    {
        /// <summary>
        /// Set only on a first load without act and when at least one backup row exists; otherwise
        /// it stays null.
        /// </summary>
        public DatabaseBackupInfo lastBackupInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;

                string errorMsg = null;

                // Only backupDatabase is handled. Any other act leaves result false and errorMsg
                // null, which falls through to the unknown-parameter message.
                switch (act)
                {
                    case "backupDatabase":
                        result = this.BackupDatabase(out errorMsg);
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                    return;
                }

                if (string.IsNullOrEmpty(errorMsg))
                    errorMsg = "未知的参数值：act=" + act;

                this.ResponseError(errorMsg);
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    DatabaseBackup backup = new DatabaseBackup();

                    //显示最后一次备份数据库的信息
                    DataTable dtbLastBackupData = backup.GetTopXDataList(1, "", "RID DESC");
                    // Fetches the single highest-RID row, then loads the full entity by that RID.
                    if (dtbLastBackupData != null && dtbLastBackupData.Rows.Count > 0)
                    {
                        int rid = Convert.ToInt32(dtbLastBackupData.Rows[0]["RID"]);

                        this.lastBackupInfo = backup.GetEntity(rid);
                    }
                }
            }
        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool BackupDatabase(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string backupFolderPath = null;

                string databaseName = null;

                string backupFileName = null;

                string backupFilePath = null;

                string fileLengthDesc = null;

                //获取当前数据库的名称
                string conStr = DBConfig.ConnectionString;
                SqlConnection conn = new SqlConnection(conStr);
                // Reading Database takes the catalog from the connection string without opening
                // the connection. If it throws, databaseName stays null and becomes an empty
                // bracketed name in the command.
                try
                {
                    databaseName = conn.Database;
                }
                catch
                {
                }
                finally
                {
                    conn.Dispose();
                }

                // Without a folder setting the method stops here, before any directory or SQL
                // work.
                if (string.IsNullOrEmpty(this.SystemConfig.BizConfigInfo.Database_Backup_Folder))
                {
                    errorInfo = "01|您尚未设置备份目录！";
                    return false;
                }

                // A leading slash marks a site-relative virtual path, which is mapped to disk. Any
                // other value is used as a physical path as it is.
                if (this.SystemConfig.BizConfigInfo.Database_Backup_Folder.StartsWith("/"))
                    backupFolderPath = Server.MapPath(this.SystemConfig.BizConfigInfo.Database_Backup_Folder);
                else
                    backupFolderPath = this.SystemConfig.BizConfigInfo.Database_Backup_Folder;

                if (!Directory.Exists(backupFolderPath))
                    Directory.CreateDirectory(backupFolderPath);

                //执行备份操作
                DateTime dtmNow = DateTime.Now;

                // The name has second precision, so two backups started in the same second get the
                // same file name.
                backupFileName = dtmNow.ToString("yyyyMMddHHmmss") + ".bak";

                backupFilePath = backupFolderPath + "\\" + backupFileName;

                // Closing brackets in the name and single quotes in the path are doubled, so they
                // stay literal inside the bracketed identifier and the string literal.
                string sqlCmd = "BACKUP DATABASE [" + (databaseName ?? string.Empty).Replace("]", "]]") + "] TO DISK='" + backupFilePath.Replace("'", "''") + "'"; ;

                DBUtils.ExecuteNonQuery(sqlCmd);

                // A failure to measure the file is only logged. fileLengthDesc then stays null and
                // the backup still counts as successful.
                try
                {
                    FileInfo fiBackup = new FileInfo(backupFilePath);
                    if (fiBackup.Exists)
                    {
                        double backupFileLength = fiBackup.Length;

                        fileLengthDesc = FormatFileLength(backupFileLength);
                    }
                }
                catch (Exception ex)
                {
                    SystemLog.Error(Request.CurrentExecutionFilePath, "格式化备份文件大小失败：" + ex.Message);
                }

                //往系统中登记一条备份数据记录
                try
                {
                    DatabaseBackupInfo backupInfo = new DatabaseBackupInfo();

                    backupInfo.Operator_Code = this.EmployeeID;
                    backupInfo.Operator_Name = this.EmployeeName;

                    backupInfo.Backup_Name = backupFileName;
                    backupInfo.Backup_Database_Name = databaseName;
                    backupInfo.Backup_Path = backupFilePath;
                    backupInfo.Backup_Length = fileLengthDesc;
                    backupInfo.Backup_Date = DateTime.Now;

                    string registerError = null;

                    if (!new DatabaseBackup().Add(backupInfo, out registerError))
                        throw new Exception(registerError);
                }
                catch (Exception ex)
                {
                    SystemLog.Error(Request.CurrentExecutionFilePath, "往系统中登记数据库备份信息失败！" + ex.Message);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from creating the folder or from the BACKUP command ends up here
                // and becomes the error text.
                errorInfo = "执行处理时发生异常：" + ex.Message;

                return false;
            }
        }


        /// <summary>
        /// 格式化文件大小
        /// </summary>
        public static string FormatFileLength(double fileLength)
        {
            // A negative input is caught locally and returns the unknown text. Thresholds are
            // powers of 1024: 1536 gives 1.5KB and 5000000 gives 4.77MB. NaN matches no branch and
            // returns an empty string.
            string lengthDesc = string.Empty;
            try
            {
                if (fileLength < 0)
                    throw new Exception("fileLength不能小于0的数字！");

                if (fileLength == 0)
                    lengthDesc = "0 Bytes";
                else if ((fileLength > 0) && (fileLength < 1024))
                    lengthDesc = fileLength + "Bytes";
                else if ((fileLength >= 1024) && (fileLength < 1048576))
                    lengthDesc = Math.Round((Convert.ToDouble(fileLength) / 1024), 2) + "KB";
                else if ((fileLength >= 1048576) && (fileLength < 1073741824))
                    lengthDesc = Math.Round((Convert.ToDouble(fileLength) / 1048576), 2) + "MB";
                else if (fileLength >= 1073741824)
                    lengthDesc = Math.Round((Convert.ToDouble(fileLength) / 1073741824), 2) + "GB";
            }
            catch
            {
                lengthDesc = "未知";
            }

            return lengthDesc;
        }
    }
}
