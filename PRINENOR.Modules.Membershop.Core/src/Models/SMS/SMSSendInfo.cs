/*
 * Models an SMS send batch as a header record that owns a list of per-recipient line records, and
 * both classes are marked serializable. SMSSendInfo holds the batch fields plus SendItems, a list
 * of SMSSendItemInfo that the constructor starts empty for every new instance. In both classes,
 * every string property returns string.Empty in place of null, while the backing field can still
 * hold null. Unset numbers read as 0 and unset dates read as DateTime.MinValue. Each class has its
 * own Clone. The header's Clone builds a new SendItems list but puts the same item objects into
 * it, so the two lists share their items.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.SMS
{
    /// <summary>
    /// 短信发送单
    /// </summary>
    [Serializable]
    public class SMSSendInfo
    {
        //RID	Identity	
        //Shop_Code	门店代码	Varchar(20)
        //Shop_Name	门店名称	Varchar(200)
        //Send_Reason	发送原因	Varchar(20)
        //Send_Count	发送数量	Int
        //Planning_Send_Date	计划发送日期	DateTime
        //SMS_Content	发送内容	Varchar(2000)
        //SMS_Interface_ID	短信接口ID	Varchar(20)
        //SMS_Interface_Name	短信接口名称	Varchar(200)
        //Operator_Code	操作者编号	Varchar(50)
        //Operator_Name	操作者姓名	Varchar(200)
        //Operate_Date	操作日期	DateTime

        public SMSSendInfo()
        {
            // A new object has not had SendItems assigned yet, so this branch runs for every
            // instance and callers can add items straight away without a null check. An object
            // initializer can still replace the list afterwards, including with null.
            if (null == SendItems)
            {
                SendItems = new List<SMSSendItemInfo>();
            }
        }

        /// <summary>
        /// RID
        /// </summary>
        private int _RID;

        /// <summary>
        /// Shop_Code
        /// </summary>
        private string _Shop_Code;

        /// <summary>
        /// Shop_Name
        /// </summary>
        private string _Shop_Name;

        /// <summary>
        /// Send_Reason
        /// </summary>
        private string _Send_Reason;

        /// <summary>
        /// Send_Count
        /// </summary>
        private int _Send_Count;

        /// <summary>
        /// Planning_Send_Date
        /// </summary>
        private DateTime _Planning_Send_Date;

        /// <summary>
        /// SMS_Content
        /// </summary>
        private string _SMS_Content;

        /// <summary>
        /// SMS_Interface_ID
        /// </summary>
        private string _SMS_Interface_ID;

        /// <summary>
        /// SMS_Interface_Name
        /// </summary>
        private string _SMS_Interface_Name;

        /// <summary>
        /// Operator_Code
        /// </summary>
        private string _Operator_Code;

        /// <summary>
        /// Operator_Name
        /// </summary>
        private string _Operator_Name;

        /// <summary>
        /// Operate_Date
        /// </summary>
        private DateTime _Operate_Date;

        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            // Holds 0 until assigned. Nothing in this class generates, checks or compares this
            // value.
            get { return this._RID; }
            set { this._RID = value; }
        }

        /// <summary>
        /// Shop_Code
        /// </summary>
        public string Shop_Code
        {
            // Reads turn a null field into string.Empty, but the setter stores null unchanged. For
            // example, after Shop_Code = null, reading Shop_Code gives "" while _Shop_Code itself
            // is still null.
            get
            {
                if (null == this._Shop_Code)
                {
                    return string.Empty;
                }
                return this._Shop_Code;
            }
            // No trimming, length or format check is done. Any value is stored exactly as given,
            // including an empty string or null.
            set { this._Shop_Code = value; }
        }

        /// <summary>
        /// Shop_Name
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (null == this._Shop_Name)
                {
                    return string.Empty;
                }
                return this._Shop_Name;
            }
            set { this._Shop_Name = value; }
        }

        /// <summary>
        /// Send_Reason
        /// </summary>
        public string Send_Reason
        {
            // A null or unset reason reads as string.Empty. To test for a missing reason, check
            // for the empty string rather than null.
            get
            {
                if (null == this._Send_Reason)
                {
                    return string.Empty;
                }
                return this._Send_Reason;
            }
            set { this._Send_Reason = value; }
        }

        /// <summary>
        /// Send_Count
        /// </summary>
        public int Send_Count
        {
            // Kept separately from SendItems.Count, and nothing in this class keeps the two in
            // step. A batch holding three items can report any count that was assigned to it.
            get { return this._Send_Count; }
            set { this._Send_Count = value; }
        }

        /// <summary>
        /// Planning_Send_Date
        /// </summary>
        public DateTime Planning_Send_Date
        {
            // If never assigned, this is default(DateTime), which is DateTime.MinValue. No range
            // check or time-zone handling is applied.
            get { return this._Planning_Send_Date; }
            set { this._Planning_Send_Date = value; }
        }

        /// <summary>
        /// SMS_Content
        /// </summary>
        public string SMS_Content
        {
            // The batch text is stored apart from each item's SMS_Content. Neither value is copied
            // into the other anywhere in this class.
            get
            {
                if (null == this._SMS_Content)
                {
                    return string.Empty;
                }
                return this._SMS_Content;
            }
            set { this._SMS_Content = value; }
        }

        /// <summary>
        /// SMS_Interface_ID
        /// </summary>
        public string SMS_Interface_ID
        {
            get
            {
                if (null == this._SMS_Interface_ID)
                {
                    return string.Empty;
                }
                return this._SMS_Interface_ID;
            }
            set { this._SMS_Interface_ID = value; }
        }

        /// <summary>
        /// SMS_Interface_Name
        /// </summary>
        public string SMS_Interface_Name
        {
            get
            {
                if (null == this._SMS_Interface_Name)
                {
                    return string.Empty;
                }
                return this._SMS_Interface_Name;
            }
            set { this._SMS_Interface_Name = value; }
        }

        /// <summary>
        /// Operator_Code
        /// </summary>
        public string Operator_Code
        {
            // Operator code and operator name are independent strings. Setting one does not fill
            // in or check the other.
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
        /// Operator_Name
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (null == this._Operator_Name)
                {
                    return string.Empty;
                }
                return this._Operator_Name;
            }
            set { this._Operator_Name = value; }
        }

        /// <summary>
        /// Operate_Date
        /// </summary>
        public DateTime Operate_Date
        {
            // Not stamped automatically on construction, so an unassigned date reads as
            // DateTime.MinValue.
            get { return this._Operate_Date; }
            set { this._Operate_Date = value; }
        }

        /// <summary>
        /// SendItems
        /// </summary>
        public List<SMSSendItemInfo> SendItems { get; set; }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public SMSSendInfo Clone()
        {
            // The new instance's constructor has already made an empty SendItems list, which is
            // replaced further down.
            var clone = new SMSSendInfo();
            clone.RID = this.RID;
            // Copying through the getters turns any null string field of the original into
            // string.Empty in the clone. The copy therefore matches in every readable value, but
            // not field for field.
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.Send_Reason = this.Send_Reason;
            // Value-type members such as Send_Count and the two dates are copied exactly.
            clone.Send_Count = this.Send_Count;
            clone.Planning_Send_Date = this.Planning_Send_Date;
            clone.SMS_Content = this.SMS_Content;
            clone.SMS_Interface_ID = this.SMS_Interface_ID;
            clone.SMS_Interface_Name = this.SMS_Interface_Name;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Operate_Date = this.Operate_Date;

            // Builds a fresh list so that adding or removing items on the clone leaves the
            // original's list untouched.
            var sendItems = new List<SMSSendItemInfo>();
            // Requires SendItems to be non-null. If a caller has set it to null, this foreach
            // throws a NullReferenceException.
            foreach (var item in this.SendItems)
            {
                // Adds the same item object rather than calling SMSSendItemInfo.Clone. A change to
                // an item's field made through either batch shows up in both.
                sendItems.Add(item);
            }
            clone.SendItems = sendItems;
            return clone;
        }
    }


    /// <summary>
    /// 短信发送明细
    /// </summary>
    [Serializable]
    public class SMSSendItemInfo
    {
        //RID	Identity	
        //MasterID	关联ID	Int
        //CardNo	卡号	Varchar(20)
        //MemberID	会员编号	Varchar(20)
        //Name	姓名	Varchar(100)
        //MobileNo	手机号	Varchar(50)
        //Planning_Send_Date	计划发送日期	DateTime
        //SMS_Content	发送内容	Varchar(2000)
        //Send_Status	发送状态	Char(1)

        /// <summary>
        /// RID
        /// </summary>
        private int _RID;

        /// <summary>
        /// MasterID
        /// </summary>
        private int _MasterID;

        /// <summary>
        /// CardNo
        /// </summary>
        private string _CardNo;

        /// <summary>
        /// MemberID
        /// </summary>
        private string _MemberID;

        /// <summary>
        /// Name
        /// </summary>
        private string _Name;

        /// <summary>
        /// MobileNo
        /// </summary>
        private string _MobileNo;

        /// <summary>
        /// Planning_Send_Date
        /// </summary>
        private DateTime _Planning_Send_Date;

        /// <summary>
        /// SMS_Content
        /// </summary>
        private string _SMS_Content;

        /// <summary>
        /// Send_Status
        /// </summary>
        private string _Send_Status;

        /// <summary>
        /// RID
        /// </summary>
        public int RID
        {
            // Holds 0 until assigned. This class neither generates nor checks it.
            get { return this._RID; }
            set { this._RID = value; }
        }

        /// <summary>
        /// MasterID
        /// </summary>
        public int MasterID
        {
            // A plain int. This class neither sets nor checks any link to a header's RID, and it
            // stays 0 until assigned.
            get { return this._MasterID; }
            set { this._MasterID = value; }
        }

        /// <summary>
        /// CardNo
        /// </summary>
        public string CardNo
        {
            // Card number and member ID are stored side by side, and nothing here checks that they
            // refer to the same member.
            get
            {
                if (null == this._CardNo)
                {
                    return string.Empty;
                }
                return this._CardNo;
            }
            set { this._CardNo = value; }
        }

        /// <summary>
        /// MemberID
        /// </summary>
        public string MemberID
        {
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
        /// Name
        /// </summary>
        public string Name
        {
            get
            {
                if (null == this._Name)
                {
                    return string.Empty;
                }
                return this._Name;
            }
            set { this._Name = value; }
        }

        /// <summary>
        /// MobileNo
        /// </summary>
        public string MobileNo
        {
            get
            {
                // Returned as stored, with no format or length check. A null number reads as
                // string.Empty, so a test for a missing number has to check for the empty string.
                if (null == this._MobileNo)
                {
                    return string.Empty;
                }
                return this._MobileNo;
            }
            set { this._MobileNo = value; }
        }

        /// <summary>
        /// Planning_Send_Date
        /// </summary>
        public DateTime Planning_Send_Date
        {
            // Separate from the header's Planning_Send_Date. An item does not inherit the batch
            // date in this class.
            get { return this._Planning_Send_Date; }
            set { this._Planning_Send_Date = value; }
        }

        /// <summary>
        /// SMS_Content
        /// </summary>
        public string SMS_Content
        {
            get
            {
                if (null == this._SMS_Content)
                {
                    return string.Empty;
                }
                return this._SMS_Content;
            }
            set { this._SMS_Content = value; }
        }

        /// <summary>
        /// Send_Status
        /// </summary>
        public string Send_Status
        {
            // Accepts any string, and no set of allowed values is checked. An unset status reads
            // as string.Empty.
            get
            {
                if (null == this._Send_Status)
                {
                    return string.Empty;
                }
                return this._Send_Status;
            }
            set { this._Send_Status = value; }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public SMSSendItemInfo Clone()
        {
            // Every member is an int, a DateTime or an immutable string, so this copy shares no
            // mutable state with the original. Null strings come across as string.Empty.
            return new SMSSendItemInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                CardNo = this.CardNo,
                MemberID = this.MemberID,
                Name = this.Name,
                MobileNo = this.MobileNo,
                Planning_Send_Date = this.Planning_Send_Date,
                SMS_Content = this.SMS_Content,
                Send_Status = this.Send_Status
            };
        }
    }
}
