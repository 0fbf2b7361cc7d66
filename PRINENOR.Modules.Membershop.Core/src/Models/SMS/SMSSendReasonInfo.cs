/*
 * Models a send-reason record as three strings: code, name and status. Each getter turns a null
 * field into string.Empty while the setter keeps the value it was given. Clone builds a new
 * instance from those getter values.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// 短信发送原因
    /// </summary>
    [Serializable]
    public class SMSSendReasonInfo
    {
        //Reason_Code	发送原因代码	Varchar(20)
        //Reason_Name	发送原因名称	Varchar(200)
        //Status	状态	Char(1)

        /// <summary>
        /// Reason_Code
        /// </summary>
        private string _Reason_Code;

        /// <summary>
        /// Reason_Name
        /// </summary>
        private string _Reason_Name;

        /// <summary>
        /// Status
        /// </summary>
        private string _Status;



        /// <summary>
        /// Reason_Code
        /// </summary>
        public string Reason_Code
        {
            // A code set to null reads back as string.Empty, so any comparison against it sees an
            // empty string, never null.
            get
            {
                if (null == this._Reason_Code)
                {
                    return string.Empty;
                }
                return this._Reason_Code;
            }
            set { this._Reason_Code = value; }
        }

        /// <summary>
        /// Reason_Name
        /// </summary>
        public string Reason_Name
        {
            get
            {
                if (null == this._Reason_Name)
                {
                    return string.Empty;
                }
                return this._Reason_Name;
            }
            set { this._Reason_Name = value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            // Any string is accepted here. No allowed status values are defined or checked.
            get
            {
                if (null == this._Status)
                {
                    return string.Empty;
                }
                return this._Status;
            }
            set { this._Status = value; }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public SMSSendReasonInfo Clone()
        {
            // Because the copy reads each value through its getter, a null field in the original
            // is stored as string.Empty in the clone.
            return new SMSSendReasonInfo
            {
                Reason_Code = this.Reason_Code,
                Reason_Name = this.Reason_Name,
                Status = this.Status
            };
        }
    }
}
