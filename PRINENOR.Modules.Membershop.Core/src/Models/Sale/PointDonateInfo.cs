/*
 * Models a point donation bill. It holds shop, member, donation type, the originating bill number,
 * its own bill number, the points given, status, type, related bill numbers, operator and remark.
 * It has no child list, so every member is a string, an int or a DateTime. String getters return
 * string.Empty for a null field while setters store values as given. Clone copies every member
 * through those getters into a new instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    /// <summary>
    /// 积分赠送
    /// </summary>
    [Serializable]
    public class PointDonateInfo
    {
        //RID	Identity	
        //Shop_Code	门店代码	Varchar(20)
        //Shop_Name	门店名称	Varchar(200)
        //CardNo	卡号	Varchar(20)
        //MemberID	会员编号	Varchar(20)
        //Name	姓名	Varchar(100)
        //MobileNo	手机号	Varchar(50)
        //Donate_Type	赠送类型	Varchar(50)
        //Donate_BizNo	原始单据单号	Varchar(20)
        //BizNo	业务单号	Varchar(20)
        //Donate_Points	赠送积分	Int
        //Bill_Status	单据状态	Varchar(20)
        //Bill_Type	单据类型	Varchar(20)
        //BCX_BizNo	BCX关联业务单号	Varchar(20)
        //CX_BizNo	CX关联业务单号	Varchar(20)
        //Operate_Date	发生时间	DateTime
        //Operator_Code	操作者编号	Varchar(50)
        //Operator_Name	操作者姓名	Varchar(200)
        //Remark	备注	Varchar(2000)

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
        /// Donate_Type
        /// </summary>
        private string _Donate_Type;

        /// <summary>
        /// Donate_BizNo
        /// </summary>
        private string _Donate_BizNo;

        /// <summary>
        /// BizNo
        /// </summary>
        private string _BizNo;

        /// <summary>
        /// Donate_Points
        /// </summary>
        private int _Donate_Points;

        /// <summary>
        /// Bill_Status
        /// </summary>
        private string _Bill_Status;

        /// <summary>
        /// Bill_Type
        /// </summary>
        private string _Bill_Type;

        /// <summary>
        /// BCX_BizNo
        /// </summary>
        private string _BCX_BizNo;

        /// <summary>
        /// CX_BizNo
        /// </summary>
        private string _CX_BizNo;

        /// <summary>
        /// Operate_Date
        /// </summary>
        private DateTime _Operate_Date;

        /// <summary>
        /// Operator_Code
        /// </summary>
        private string _Operator_Code;

        /// <summary>
        /// Operator_Name
        /// </summary>
        private string _Operator_Name;

        /// <summary>
        /// Remark
        /// </summary>
        private string _Remark;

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
        /// Shop_Code
        /// </summary>
        public string Shop_Code
        {
            // Shop code and shop name are stored independently, and neither is looked up from the
            // other.
            get
            {
                if (null == this._Shop_Code)
                {
                    return string.Empty;
                }
                return this._Shop_Code;
            }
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
        /// CardNo
        /// </summary>
        public string CardNo
        {
            // Card number, member ID, name and mobile number are separate strings. Nothing here
            // checks that they describe the same member.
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
            // Returned as stored with no format check. A missing number reads as string.Empty, not
            // null.
            get
            {
                if (null == this._MobileNo)
                {
                    return string.Empty;
                }
                return this._MobileNo;
            }
            set { this._MobileNo = value; }
        }

        /// <summary>
        /// Donate_Type
        /// </summary>
        public string Donate_Type
        {
            // Any string is accepted. No set of donation types is defined or checked here.
            get
            {
                if (null == this._Donate_Type)
                {
                    return string.Empty;
                }
                return this._Donate_Type;
            }
            set { this._Donate_Type = value; }
        }

        /// <summary>
        /// Donate_BizNo
        /// </summary>
        public string Donate_BizNo
        {
            // Kept apart from BizNo. Nothing here requires the two numbers to differ, and neither
            // is copied into the other.
            get
            {
                if (null == this._Donate_BizNo)
                {
                    return string.Empty;
                }
                return this._Donate_BizNo;
            }
            set { this._Donate_BizNo = value; }
        }

        /// <summary>
        /// BizNo
        /// </summary>
        public string BizNo
        {
            // A plain string that nothing here generates. It reads as string.Empty until a caller
            // sets it.
            get
            {
                if (null == this._BizNo)
                {
                    return string.Empty;
                }
                return this._BizNo;
            }
            set { this._BizNo = value; }
        }

        /// <summary>
        /// Bill_Status
        /// </summary>
        public string Bill_Status
        {
            // No allowed status values are checked, and an unset status reads as string.Empty.
            get
            {
                if (null == this._Bill_Status)
                {
                    return string.Empty;
                }
                return this._Bill_Status;
            }
            set { this._Bill_Status = value; }
        }

        /// <summary>
        /// Bill_Type
        /// </summary>
        public string Bill_Type
        {
            get
            {
                if (null == this._Bill_Type)
                {
                    return string.Empty;
                }
                return this._Bill_Type;
            }
            set { this._Bill_Type = value; }
        }

        /// <summary>
        /// BCX_BizNo
        /// </summary>
        public string BCX_BizNo
        {
            // Stored as a plain string. Nothing here links it to another bill or checks that such
            // a bill exists.
            get
            {
                if (null == this._BCX_BizNo)
                {
                    return string.Empty;
                }
                return this._BCX_BizNo;
            }
            set { this._BCX_BizNo = value; }
        }

        /// <summary>
        /// CX_BizNo
        /// </summary>
        public string CX_BizNo
        {
            get
            {
                if (null == this._CX_BizNo)
                {
                    return string.Empty;
                }
                return this._CX_BizNo;
            }
            set { this._CX_BizNo = value; }
        }

        /// <summary>
        /// Donate_Points
        /// </summary>
        public int Donate_Points
        {
            // A plain int with no sign or range check. It is 0 when unset, and a negative value is
            // stored as given.
            get { return this._Donate_Points; }
            set { this._Donate_Points = value; }
        }

        /// <summary>
        /// Operate_Date
        /// </summary>
        public DateTime Operate_Date
        {
            // Not stamped on construction. An unassigned value reads as DateTime.MinValue.
            get { return this._Operate_Date; }
            set { this._Operate_Date = value; }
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
        /// Operator_Name
        /// </summary>
        public string Operator_Name
        {
            // Independent of Operator_Code. Setting one does not fill in or check the other.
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
        /// Remark
        /// </summary>
        public string Remark
        {
            // Stored without a length check. A null remark reads as string.Empty.
            get
            {
                if (null == this._Remark)
                {
                    return string.Empty;
                }
                return this._Remark;
            }
            set { this._Remark = value; }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public PointDonateInfo Clone()
        {
            // Built with one object initializer. Since there is no list member, the copy shares no
            // mutable state with the original.
            var clone = new PointDonateInfo
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                CardNo = this.CardNo,
                MemberID = this.MemberID,
                Name = this.Name,
                MobileNo = this.MobileNo,
                Donate_Type = this.Donate_Type,
                Donate_BizNo = this.Donate_BizNo,
                BizNo = this.BizNo,
                Donate_Points = this.Donate_Points,
                Bill_Status = this.Bill_Status,
                Bill_Type = this.Bill_Type,
                BCX_BizNo = this.BCX_BizNo,
                CX_BizNo = this.CX_BizNo,
                Operate_Date = this.Operate_Date,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name,
                Remark = this.Remark
            };

            // Any null string field in the original appears as string.Empty in this copy, because
            // the initializer read each value through its getter.
            return clone;
        }
    }
}
