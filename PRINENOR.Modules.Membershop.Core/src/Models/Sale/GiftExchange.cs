/*
 * Models a gift exchange bill and its line items as two serializable data classes.
 * GiftExchangeInfo holds the bill header, including points spent and several related bill numbers,
 * plus a Gifts list of GiftExchangeItemInfo that every new instance starts empty. String getters
 * return string.Empty for a null field, while setters store values as given.
 * GiftExchangeInfo.Clone builds a new Gifts list that shares its item objects with the original.
 * GiftExchangeItemInfo.Clone copies a single line by value.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.Sale
{
    /// <summary>
    /// 礼品兑换
    /// </summary>
    [Serializable]
    public class GiftExchangeInfo
    {
        //RID	Identity	
        //Shop_Code	门店代码	Varchar(20)
        //Shop_Name	门店名称	Varchar(200)
        //CardNo	卡号	Varchar(20)
        //MemberID	会员编号	Varchar(20)
        //Name	姓名	Varchar(100)
        //MobileNo	手机号	Varchar(50)
        //BizNo	业务单号	Varchar(20)
        //Cost_Points	消耗积分	Int	
        //Bill_Status	单据状态	Varchar(20)
        //Bill_Type	单据类型	Varchar(20)
        //BCX_BizNo	BCX关联业务单号	Varchar(20)
        //CX_BizNo	CX关联业务单号	Varchar(20)
        //Stock_Bill_No	出库单据号	Varchar(20)
        //Operate_Date	发生时间	DateTime
        //Operator_Code	操作者编号	Varchar(50)
        //Operator_Name	操作者姓名	Varchar(200)
        //Remark	备注	Varchar(2000)
        //Settle_Account_Flag	结算标记	Char(1)

        public GiftExchangeInfo()
        {
            // A new object has not had Gifts assigned, so this branch always creates an empty list
            // and items can be added at once. An object initializer can still replace the list
            // afterwards, including with null.
            if (null == Gifts)
            {
                Gifts = new List<GiftExchangeItemInfo>();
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
        /// BizNo
        /// </summary>
        private string _BizNo;

        /// <summary>
        /// Cost_Points
        /// </summary>
        private int _Cost_Points;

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
        /// Stock_Bill_No
        /// </summary>
        private string _Stock_Bill_No;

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
        /// Settle_Account_Flag
        /// </summary>
        private string _Settle_Account_Flag;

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
            // Card number and member ID are stored side by side, and nothing here checks that they
            // belong to the same member.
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
                if (null == this._MobileNo)
                {
                    return string.Empty;
                }
                return this._MobileNo;
            }
            set { this._MobileNo = value; }
        }

        /// <summary>
        /// BizNo
        /// </summary>
        public string BizNo
        {
            // Returned as stored. No format or uniqueness check is made, and an unset number reads
            // as string.Empty.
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
        /// Cost_Points
        /// </summary>
        public int Cost_Points
        {
            // A plain int with no check for negative values and no check against the Gifts lines.
            // It holds only what the caller assigns.
            get { return this._Cost_Points; }
            set { this._Cost_Points = value; }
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
            // Bill type and bill status are independent strings. Neither one constrains the other
            // in this class.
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
            // Stored as a plain string. Nothing here links it to another object or checks that the
            // referenced bill exists.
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
        /// Stock_Bill_No
        /// </summary>
        public string Stock_Bill_No
        {
            // A plain string that nothing here fills in. It stays string.Empty on reads until a
            // caller sets it.
            get
            {
                if (null == this._Stock_Bill_No)
                {
                    return string.Empty;
                }
                return this._Stock_Bill_No;
            }
            set { this._Stock_Bill_No = value; }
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
            // Stored without a length check and returned as given. A null remark reads as
            // string.Empty.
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
        /// Settle_Account_Flag
        /// </summary>
        public string Settle_Account_Flag
        {
            // Stored as a string rather than a bool, and the class gives its values no meaning. An
            // unset flag reads as string.Empty.
            get
            {
                if (null == this._Settle_Account_Flag)
                {
                    return string.Empty;
                }
                return this._Settle_Account_Flag;
            }
            set { this._Settle_Account_Flag = value; }
        }

        /// <summary>
        /// Gifts
        /// </summary>
        public List<GiftExchangeItemInfo> Gifts { get; set; }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public GiftExchangeInfo Clone()
        {
            // The new instance already holds an empty Gifts list from its constructor, and that
            // list is replaced below.
            var clone = new GiftExchangeInfo();
            clone.RID = this.RID;
            // Copying through the getters turns any null string field of the original into
            // string.Empty in the clone.
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.CardNo = this.CardNo;
            clone.MemberID = this.MemberID;
            clone.Name = this.Name;
            clone.MobileNo = this.MobileNo;
            clone.BizNo = this.BizNo;
            // Cost_Points and the date are value types, so they are copied exactly.
            clone.Cost_Points = this.Cost_Points;
            clone.Bill_Status = this.Bill_Status;
            clone.Bill_Type = this.Bill_Type;
            clone.BCX_BizNo = this.BCX_BizNo;
            clone.CX_BizNo = this.CX_BizNo;
            clone.Stock_Bill_No = this.Stock_Bill_No;
            clone.Operate_Date = this.Operate_Date;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Remark = this.Remark;
            clone.Settle_Account_Flag = this.Settle_Account_Flag;

            // A fresh list, so adding or removing lines on the clone leaves the original's Gifts
            // unchanged.
            var gifts = new List<GiftExchangeItemInfo>();
            // Requires Gifts to be non-null. If a caller has set it to null, this foreach throws a
            // NullReferenceException.
            foreach (var item in this.Gifts)
            {
                // Adds the same line object instead of calling GiftExchangeItemInfo.Clone.
                // Changing a line's Quantity through the clone also changes it in the original.
                gifts.Add(item);
            }
            clone.Gifts = gifts;
            return clone;
        }
    }


    /// <summary>
    /// 礼品兑换明细
    /// </summary>
    [Serializable]
    public class GiftExchangeItemInfo
    {
        //RID	Identity	
        //MasterID	关联ID	Int
        //Item_Type	款项类别	Varchar(20)
        //Item_Code	款项代码	Varchar(50)
        //Item_Name	款项名称	Varchar(200)
        //Unit	单位	Varchar(10)
        //Price	价格	Money	(0)	
        //Quantity	数量	Money	(0)	
        //Amount	金额	Money	(0)	

        /// <summary>
        /// RID
        /// </summary>
        private int _RID;

        /// <summary>
        /// MasterID
        /// </summary>
        private int _MasterID;

        /// <summary>
        /// Item_Type
        /// </summary>
        private string _Item_Type;

        /// <summary>
        /// Item_Code
        /// </summary>
        private string _Item_Code;

        /// <summary>
        /// Item_Name
        /// </summary>
        private string _Item_Name;

        /// <summary>
        /// Unit
        /// </summary>
        private string _Unit;

        /// <summary>
        /// Price
        /// </summary>
        private decimal _Price;

        /// <summary>
        /// Quantity
        /// </summary>
        private decimal _Quantity;

        /// <summary>
        /// Amount
        /// </summary>
        private decimal _Amount;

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
            // A plain int. No link to a GiftExchangeInfo.RID is set or checked in this class.
            get { return this._MasterID; }
            set { this._MasterID = value; }
        }

        /// <summary>
        /// Item_Type
        /// </summary>
        public string Item_Type
        {
            // Any string is accepted. No set of item types is defined or checked here.
            get
            {
                if (null == this._Item_Type)
                {
                    return string.Empty;
                }
                return this._Item_Type;
            }
            set { this._Item_Type = value; }
        }

        /// <summary>
        /// Item_Code
        /// </summary>
        public string Item_Code
        {
            // Code and name are stored independently, and setting one does not look up or fill in
            // the other.
            get
            {
                if (null == this._Item_Code)
                {
                    return string.Empty;
                }
                return this._Item_Code;
            }
            set { this._Item_Code = value; }
        }

        /// <summary>
        /// Item_Name
        /// </summary>
        public string Item_Name
        {
            get
            {
                if (null == this._Item_Name)
                {
                    return string.Empty;
                }
                return this._Item_Name;
            }
            set { this._Item_Name = value; }
        }

        /// <summary>
        /// Unit
        /// </summary>
        public string Unit
        {
            // Free text with no checked set of units. An unset unit reads as string.Empty.
            get
            {
                if (null == this._Unit)
                {
                    return string.Empty;
                }
                return this._Unit;
            }
            set { this._Unit = value; }
        }

        /// <summary>
        /// Price
        /// </summary>
        public decimal Price
        {
            // Decimal with a default of 0. No sign or range check is applied.
            get { return this._Price; }
            set { this._Price = value; }
        }

        /// <summary>
        /// Quantity
        /// </summary>
        public decimal Quantity
        {
            // Decimal rather than int, so fractional quantities such as 0.5 can be stored.
            get { return this._Quantity; }
            set { this._Quantity = value; }
        }

        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount
        {
            // Stored on its own rather than derived. For example, Price 2.5 and Quantity 4 do not
            // produce Amount 10 here, so whoever builds the line must set Amount.
            get { return this._Amount; }
            set { this._Amount = value; }
        }

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns>创建副本</returns>
        public GiftExchangeItemInfo Clone()
        {
            // Every member is a value type or an immutable string, so this copy is fully
            // independent of the original. Null strings come back as string.Empty.
            return new GiftExchangeItemInfo
            {
                RID = this.RID,
                MasterID = this.MasterID,
                Item_Type = this.Item_Type,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Amount = this.Amount
            };
        }
    }
}
