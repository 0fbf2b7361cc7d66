/*
 * Records one payment for a card. It holds the customer's identity and contact fields, the
 * business number, and when, where and by whom the charge was made. It also holds the amount paid,
 * the payment type, and fields describing the card's definition (ID, type, name, price, service
 * count, dates and term). Further strings carry a remark, bill status and type, two more business
 * numbers, a settle flag and an online order number. Every string property except PointCard_ID
 * reads back as string.Empty when null, and Clone copies all thirty properties into a new
 * instance.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.PointCard
{
    /// <summary>
    /// 次卡收款明细
    /// </summary>
    [Serializable]
    public class PointCardChargeInfo
    {
        /// <summary>
        /// An integer identifier that stays 0 until assigned; the class neither generates nor
        /// checks it.
        /// </summary>
        int _RID;

        /// <summary>
        /// CardNo and MemberID are separate values. Nothing here checks that they refer to the same
        /// member or card.
        /// </summary>
        string _CardNo;

        string _MemberID;

        /// <summary>
        /// Name, Sex and MobileNo are plain strings with no format checks. Sex is free text, not an
        /// enumeration.
        /// </summary>
        string _Name;

        string _Sex;

        string _MobileNo;

        /// <summary>
        /// BizNo, BCX_BizNo and CX_BizNo are three independent strings, stored without any link
        /// between them.
        /// </summary>
        string _BizNo;

        /// <summary>
        /// Defaults to DateTime.MinValue if never set. No DateTimeKind or time zone is imposed on
        /// the value.
        /// </summary>
        DateTime _Charge_Date;

        string _Operator_Code;

        string _Operator_Name;

        string _Shop_Code;

        string _Shop_Name;

        /// <summary>
        /// The payment type's code and name sit side by side but are not kept in sync. Setting one
        /// leaves the other as it was.
        /// </summary>
        string _PayType_Code;

        string _PayType_Name;

        /// <summary>
        /// A decimal, so amounts keep exact base-10 cents without floating-point rounding. No sign
        /// or range check applies. It is independent of _PointCard_Price, so a payment can differ
        /// from the card price.
        /// </summary>
        decimal _Pay_Amount;

        /// <summary>
        /// The PointCard_* fields repeat the names of PointCardInfo's properties, but they are
        /// plain strings and value types. Changing a PointCardInfo after its values were written
        /// here does not alter this record.
        /// </summary>
        string _PointCard_ID;

        string _PointCard_Type;

        string _PointCard_Name;

        /// <summary>
        /// The price is held here as its own decimal. Nothing recomputes it from the card's current
        /// definition.
        /// </summary>
        decimal _PointCard_Price;

        int _PointCard_SrvCount;

        /// <summary>
        /// The begin and end dates are independent values. Nothing here orders them or derives
        /// either one from _PointCard_Term.
        /// </summary>
        DateTime _PointCard_Begin_Date;

        DateTime _PointCard_End_Date;

        string _PointCard_Term;

        string _Remark;

        /// <summary>
        /// Bill_Status and Bill_Type are free-form strings. This class attaches no allowed values
        /// or transitions to them.
        /// </summary>
        string _Bill_Status;

        string _Bill_Type;

        string _BCX_BizNo;

        string _CX_BizNo;

        /// <summary>
        /// Kept as a string flag rather than a bool, so its meaning depends on the values callers
        /// write. An unset flag reads as string.Empty.
        /// </summary>
        string _Settle_Account_Flag;

        string _Payonline_OrderNo;

        public int RID
        {
            get
            {
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }
        public string CardNo
        {
            get
            {
                if (this._CardNo == null)
                {
                    return string.Empty;
                }
                return this._CardNo;
            }
            set
            {
                this._CardNo = value;
            }
        }
        public string MemberID
        {
            get
            {
                if (this._MemberID == null)
                {
                    return string.Empty;
                }
                return this._MemberID;
            }
            set
            {
                this._MemberID = value;
            }
        }
        public string Name
        {
            get
            {
                if (this._Name == null)
                {
                    return string.Empty;
                }
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
        public string Sex
        {
            get
            {
                if (this._Sex == null)
                {
                    return string.Empty;
                }
                return this._Sex;
            }
            set
            {
                this._Sex = value;
            }
        }
        public string MobileNo
        {
            get
            {
                if (this._MobileNo == null)
                {
                    return string.Empty;
                }
                return this._MobileNo;
            }
            set
            {
                this._MobileNo = value;
            }
        }
        public string BizNo
        {
            get
            {
                if (this._BizNo == null)
                {
                    return string.Empty;
                }
                return this._BizNo;
            }
            set
            {
                this._BizNo = value;
            }
        }
        public DateTime Charge_Date
        {
            get
            {
                return this._Charge_Date;
            }
            set
            {
                this._Charge_Date = value;
            }
        }
        public string Operator_Code
        {
            get
            {
                if (this._Operator_Code == null)
                {
                    return string.Empty;
                }
                return this._Operator_Code;
            }
            set
            {
                this._Operator_Code = value;
            }
        }
        public string Operator_Name
        {
            get
            {
                if (this._Operator_Name == null)
                {
                    return string.Empty;
                }
                return this._Operator_Name;
            }
            set
            {
                this._Operator_Name = value;
            }
        }
        public string Shop_Code
        {
            get
            {
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                return this._Shop_Code;
            }
            set
            {
                this._Shop_Code = value;
            }
        }
        public string Shop_Name
        {
            get
            {
                if (this._Shop_Name == null)
                {
                    return string.Empty;
                }
                return this._Shop_Name;
            }
            set
            {
                this._Shop_Name = value;
            }
        }
        public string PayType_Code
        {
            get
            {
                if (this._PayType_Code == null)
                {
                    return string.Empty;
                }
                return this._PayType_Code;
            }
            set
            {
                this._PayType_Code = value;
            }
        }
        public string PayType_Name
        {
            get
            {
                if (this._PayType_Name == null)
                {
                    return string.Empty;
                }
                return this._PayType_Name;
            }
            set
            {
                this._PayType_Name = value;
            }
        }
        public decimal Pay_Amount
        {
            get
            {
                return this._Pay_Amount;
            }
            set
            {
                this._Pay_Amount = value;
            }
        }
        /// <summary>
        /// This is the only getter in the class that returns the raw field. PointCard_ID can be
        /// null here while every other string property reads as string.Empty.
        /// </summary>
        public string PointCard_ID
        {
            get
            {
                return this._PointCard_ID;
            }
            set
            {
                this._PointCard_ID = value;
            }
        }
        public string PointCard_Type
        {
            get
            {
                if (this._PointCard_Type == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Type;
            }
            set
            {
                this._PointCard_Type = value;
            }
        }
        public string PointCard_Name
        {
            get
            {
                if (this._PointCard_Name == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Name;
            }
            set
            {
                this._PointCard_Name = value;
            }
        }
        public decimal PointCard_Price
        {
            get
            {
                return this._PointCard_Price;
            }
            set
            {
                this._PointCard_Price = value;
            }
        }
        public int PointCard_SrvCount
        {
            get
            {
                return this._PointCard_SrvCount;
            }
            set
            {
                this._PointCard_SrvCount = value;
            }
        }
        public DateTime PointCard_Begin_Date
        {
            get
            {
                return this._PointCard_Begin_Date;
            }
            set
            {
                this._PointCard_Begin_Date = value;
            }
        }
        public DateTime PointCard_End_Date
        {
            get
            {
                return this._PointCard_End_Date;
            }
            set
            {
                this._PointCard_End_Date = value;
            }
        }
        public string PointCard_Term
        {
            get
            {
                if (this._PointCard_Term == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Term;
            }
            set
            {
                this._PointCard_Term = value;
            }
        }
        public string Remark
        {
            get
            {
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                return this._Remark;
            }
            set
            {
                this._Remark = value;
            }
        }
        public string Bill_Status
        {
            get
            {
                if (this._Bill_Status == null)
                {
                    return string.Empty;
                }
                return this._Bill_Status;
            }
            set
            {
                this._Bill_Status = value;
            }
        }
        public string Bill_Type
        {
            get
            {
                if (this._Bill_Type == null)
                {
                    return string.Empty;
                }
                return this._Bill_Type;
            }
            set
            {
                this._Bill_Type = value;
            }
        }

        public string BCX_BizNo
        {
            get
            {
                if (this._BCX_BizNo == null)
                {
                    return string.Empty;
                }
                return this._BCX_BizNo;
            }
            set
            {
                this._BCX_BizNo = value;
            }
        }

        public string CX_BizNo
        {
            get
            {
                if (this._CX_BizNo == null)
                {
                    return string.Empty;
                }
                return this._CX_BizNo;
            }
            set
            {
                this._CX_BizNo = value;
            }
        }

        public string Settle_Account_Flag
        {
            get
            {
                if (this._Settle_Account_Flag == null)
                {
                    return string.Empty;
                }
                return this._Settle_Account_Flag;
            }
            set
            {
                this._Settle_Account_Flag = value;
            }
        }

        /// <summary>
        /// 网上支付流水号
        /// </summary>
        public string Payonline_OrderNo
        {
            get
            {
                if (this._Payonline_OrderNo == null)
                {
                    return string.Empty;
                }
                return this._Payonline_OrderNo;
            }
            set
            {
                this._Payonline_OrderNo = value;
            }
        }

        /// <summary>
        /// Builds the copy by reading each property, which turns null strings other than
        /// PointCard_ID into string.Empty. For example, cloning a record with only Pay_Amount = 50m
        /// set gives a copy with Pay_Amount 50, PointCard_ID null and Remark "". All members are
        /// value types or immutable strings, so the copy shares no mutable state with the original.
        /// </summary>
        public PointCardChargeInfo Clone()
        {
            return new PointCardChargeInfo()
            {
                RID = this.RID, CardNo = this.CardNo, MemberID = this.MemberID, Name = this.Name, Sex = this.Sex, MobileNo = this.MobileNo, BizNo = this.BizNo, Charge_Date = this.Charge_Date, Operator_Code = this.Operator_Code, Operator_Name = this.Operator_Name, Shop_Code = this.Shop_Code, Shop_Name = this.Shop_Name, PayType_Code = this.PayType_Code, PayType_Name = this.PayType_Name, Pay_Amount = this.Pay_Amount, PointCard_ID = this.PointCard_ID, PointCard_Type = this.PointCard_Type, PointCard_Name = this.PointCard_Name, PointCard_Price = this.PointCard_Price, PointCard_SrvCount = this.PointCard_SrvCount, PointCard_Begin_Date = this.PointCard_Begin_Date, PointCard_End_Date = this.PointCard_End_Date, PointCard_Term = this.PointCard_Term, Remark = this.Remark, Bill_Status = this.Bill_Status, Bill_Type = this.Bill_Type, BCX_BizNo = this.BCX_BizNo, CX_BizNo = this.CX_BizNo, Settle_Account_Flag = this.Settle_Account_Flag, Payonline_OrderNo = this.Payonline_OrderNo
            };
        }



    }
}
