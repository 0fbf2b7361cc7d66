/*
 * Represents one backup download record as a serializable set of properties, each reading and
 * writing its own private field. The string properties never return null: a null field reads as
 * string.Empty. The int fields read 0 and Download_Date reads DateTime.MinValue until they are
 * assigned. Clone builds a new instance from the current property values, so the clone gets the
 * same null-to-empty behaviour.
 */
#region System
using System;
#endregion

namespace PRINENOR.FX.Core.Model
{
    /// <summary>
    /// Description：[Tb_Database_Backup_DownloadLog]
    /// WritenDate：2012-07-06 10:13:14
    /// </summary>
    [Serializable]
    public class DatabaseBackupDownloadLogInfo
    {
        #region 内部变量
        private int _RID;
        /// <summary>
        /// No check is made on this number, so an instance that was never given one reports 0.
        /// </summary>
        private int _Backup_ID;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Download_IP;
        private DateTime _Download_Date;
        #endregion

        #region 公共属性

        public int RID
        {
            get { return this._RID; }
            set { this._RID = value; }
        }

        public int Backup_ID
        {
            get { return this._Backup_ID; }
            set { this._Backup_ID = value; }
        }

        public string Operator_Code
        {
            get { return this._Operator_Code == null ? string.Empty : this._Operator_Code; }
            set { this._Operator_Code = value; }
        }

        public string Operator_Name
        {
            get { return this._Operator_Name == null ? string.Empty : this._Operator_Name; }
            set { this._Operator_Name = value; }
        }

        public string Download_IP
        {
            // Like the other string getters, this returns string.Empty for a null field, so
            // callers can use the value without a null check.
            get { return this._Download_IP == null ? string.Empty : this._Download_IP; }
            set { this._Download_IP = value; }
        }

        public DateTime Download_Date
        {
            get { return this._Download_Date; }
            set { this._Download_Date = value; }
        }
        #endregion

        /// <summary>
        /// 深度复制：复制一个全新的对象
        /// </summary>
        public DatabaseBackupDownloadLogInfo Clone()
        {
            DatabaseBackupDownloadLogInfo entity = new DatabaseBackupDownloadLogInfo();

            entity.RID = this.RID;
            entity.Backup_ID = this.Backup_ID;
            entity.Operator_Code = this.Operator_Code;
            entity.Operator_Name = this.Operator_Name;
            entity.Download_IP = this.Download_IP;
            entity.Download_Date = this.Download_Date;

            return entity;
        }
    }
}
