/*
 * Represents one database backup entry as a serializable set of properties over private fields,
 * including names, path, length, date and operator. String getters turn a null field into
 * string.Empty, while RID stays 0 and Backup_Date stays DateTime.MinValue until set. Clone copies
 * each property into a fresh instance.
 */
#region System
using System;
#endregion

namespace PRINENOR.FX.Core.Model
{
    /// <summary>
    /// Description：[Tb_Database_Backups]
    /// WritenDate：2012-07-06 10:13:14
    /// </summary>
    [Serializable]
    public class DatabaseBackupInfo
    {
        #region 内部变量
        private int _RID;
        private string _Backup_Database_Name;
        private string _Backup_Name;
        private string _Backup_Path;
        /// <summary>
        /// The length is kept as a string, so it is stored and returned exactly as assigned and
        /// must be parsed before any arithmetic.
        /// </summary>
        private string _Backup_Length;
        private DateTime _Backup_Date;
        private string _Operator_Code;
        private string _Operator_Name;
        #endregion

        #region 公共属性

        public int RID
        {
            get { return this._RID; }
            set { this._RID = value; }
        }

        public string Backup_Database_Name
        {
            get { return this._Backup_Database_Name == null ? string.Empty : this._Backup_Database_Name; }
            set { this._Backup_Database_Name = value; }
        }

        public string Backup_Name
        {
            get { return this._Backup_Name == null ? string.Empty : this._Backup_Name; }
            set { this._Backup_Name = value; }
        }

        public string Backup_Path
        {
            get { return this._Backup_Path == null ? string.Empty : this._Backup_Path; }
            set { this._Backup_Path = value; }
        }

        public string Backup_Length
        {
            get { return this._Backup_Length == null ? string.Empty : this._Backup_Length; }
            set { this._Backup_Length = value; }
        }

        public DateTime Backup_Date
        {
            // DateTime is a value type, so an unset date reads as DateTime.MinValue rather than
            // null, and callers can test for that value to spot a missing date.
            get { return this._Backup_Date; }
            set { this._Backup_Date = value; }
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
        #endregion

        /// <summary>
        /// 深度复制：复制一个全新的对象
        /// </summary>
        public DatabaseBackupInfo Clone()
        {
            // Every member is an int, a DateTime or an immutable string, so the clone shares no
            // mutable state with the source. The copy reads through the getters, so a null
            // Backup_Path in the source becomes an empty string in the clone.
            DatabaseBackupInfo entity = new DatabaseBackupInfo();

            entity.RID = this.RID;
            entity.Backup_Database_Name = this.Backup_Database_Name;
            entity.Backup_Name = this.Backup_Name;
            entity.Backup_Path = this.Backup_Path;
            entity.Backup_Length = this.Backup_Length;
            entity.Backup_Date = this.Backup_Date;
            entity.Operator_Code = this.Operator_Code;
            entity.Operator_Name = this.Operator_Name;

            return entity;
        }
    }
}
