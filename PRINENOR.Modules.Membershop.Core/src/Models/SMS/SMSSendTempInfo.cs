using System;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// 短信发送-临时会员
    /// </summary>
    [Serializable]
    public class SMSSendTempInfo
    {
        //RID	Identity	
        //MemberID	会员编号	Varchar(20)
        //Operator_Code	操作者编号	Varchar(50)
        //Create_Date	操作日期	DateTime
        //Session_ID	Session ID	Varchar(50)

        /// <summary>
        /// RID
        /// </summary>
        private int _RID;

        /// <summary>
        /// MemberID
        /// </summary>
        private string _MemberID;

        /// <summary>
        /// Operator_Code
        /// </summary>
        private string _Operator_Code;

        /// <summary>
        /// Create_Date
        /// </summary>
        private DateTime _Create_Date;

        /// <summary>
        /// Session_ID
        /// </summary>
        private string _Session_ID;

        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            // RID defaults to zero and Create_Date to DateTime.MinValue until assigned.
            get { return this._RID; }
            set { this._RID = value; }
        }

        /// <summary>
        /// MemberID
        /// </summary>
        public string MemberID
        {
            // String getters return an empty string for null; setters store null unchanged.
            get
            {
                if (null == this._MemberID)
                {
                    return string.Empty;
                }
                return this._MemberID;
            }
            set { this._MemberID = value; }
        }

        /// <summary>
        /// Operator_Code
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (null == this._Operator_Code)
                {
                    return string.Empty;
                }
                return this._Operator_Code;
            }
            set { this._Operator_Code = value; }
        }

        /// <summary>
        /// Create_Date
        /// </summary>
        public DateTime Create_Date
        {
            get { return this._Create_Date; }
            set { this._Create_Date = value; }
        }

        /// <summary>
        /// Session_ID
        /// </summary>
        public string Session_ID
        {
            get
            {
                if (null == this._Session_ID)
                {
                    return string.Empty;
                }
                return this._Session_ID;
            }
            set { this._Session_ID = value; }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public SMSSendTempInfo Clone()
        {
            // Copying through the getters turns null MemberID, Operator_Code or Session_ID into
            // empty strings on the copy.
            return new SMSSendTempInfo
            {
                RID = this.RID,
                MemberID = this.MemberID,
                Operator_Code = this.Operator_Code,
                Create_Date = this.Create_Date,
                Session_ID = this.Session_ID
            };
        }
    }
}
