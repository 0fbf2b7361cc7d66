/*
 * Represents one logged operation on database backups, recording who did it, a description, the
 * source address and the time. Each property reads and writes a private field. String getters
 * return string.Empty for null, and the int and DateTime properties keep their defaults until
 * assigned. Clone returns a new instance filled from these property values.
 */
#region System
using System;
#endregion

namespace PRINENOR.FX.Core.Model
{
    /// <summary>
    /// Description：[Tb_Database_Backup_OprLogs]
    /// WritenDate：2012-07-06 09:33:22
    /// </summary>
    [Serializable]
    public class DatabaseBackupOprLogInfo
    {
        #region 内部变量
        private int _RID;
        private string _Operator_Code;
        private string _Operator_Name;
        private string _Opr_Desc;
        private string _Opr_IP;
        private DateTime _Opr_Date;
        #endregion

        #region 公共属性

        public int RID
        {
            get { return this._RID; }
            set { this._RID = value; }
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

        public string Opr_Desc
        {
            // Opr_Desc is free text with no length or content check here, and a null description
            // reads back as an empty string.
            get { return this._Opr_Desc == null ? string.Empty : this._Opr_Desc; }
            set { this._Opr_Desc = value; }
        }

        public string Opr_IP
        {
            get { return this._Opr_IP == null ? string.Empty : this._Opr_IP; }
            set { this._Opr_IP = value; }
        }

        public DateTime Opr_Date
        {
            get { return this._Opr_Date; }
            set { this._Opr_Date = value; }
        }
        #endregion

        /// <summary>
        /// 深度复制：复制一个全新的对象
        /// </summary>
        public DatabaseBackupOprLogInfo Clone()
        {
            // The copy goes through the getters, so null strings in the source arrive as empty
            // strings in the clone.
            DatabaseBackupOprLogInfo entity = new DatabaseBackupOprLogInfo();

            entity.RID = this.RID;
            entity.Operator_Code = this.Operator_Code;
            entity.Operator_Name = this.Operator_Name;
            entity.Opr_Desc = this.Opr_Desc;
            entity.Opr_IP = this.Opr_IP;
            entity.Opr_Date = this.Opr_Date;

            return entity;
        }
    }
}
