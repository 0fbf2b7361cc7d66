/*
 * Holds one stored-value wallet transaction record as a serializable set of properties. It covers
 * the member and card, the shop and operator, the payment method, the amounts, the type and status
 * codes, and the numbers of related transactions. Every string property has a private field, and
 * its getter returns string.Empty when that field is null; numeric and date properties return
 * their fields unchanged, so unset values read as 0 or DateTime.MinValue. No property validates,
 * converts or recomputes anything. Clone copies every property through the public getters and
 * setters into a new instance.
 */
using System;
using PRINENOR.FX;
/// <summary>
///储值钱包交易记录
/// </summary>
namespace PRINENOR.Modules.Membershop.Core.Models.Charge
{
    /// <summary>
    ///储值钱包交易记录
    /// </summary>
    [Serializable]
    public class WalletChargeInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        private Int32 _RID;
        /// <summary>
        /// 主键
        /// </summary>
        public Int32 RID
        {
            // Int32 defaults to 0, so a record that was never given a key reads as 0 here; Clone
            // copies this value, so a copy carries the same RID as its source.
            get
            {
                return this._RID;
            }
            // Any Int32 is accepted, including 0 and negative values; nothing in this class checks
            // that the value is unique.
            set
            {
                this._RID = value;
            }
        }
        /// <summary>
        /// 卡号
        /// </summary>
        private String _CardNo;
        /// <summary>
        /// 卡号
        /// </summary>
        public String CardNo
        {
            get
            {
                // Mapping a null field to "" lets callers compare the card number or call string
                // methods on it without a null guard; the private field itself still holds null.
                if (this._CardNo == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._CardNo;
                }
            }
            // The setter stores null unchanged and only the getter hides it, so after assigning
            // null the property reads "" and a caller cannot tell an unset card number from an
            // empty one.
            set
            {
                this._CardNo = value;
            }
        }
        /// <summary>
        /// 会员代码
        /// </summary>
        private String _MemberID;
        /// <summary>
        /// 会员代码
        /// </summary>
        public String MemberID
        {
            get
            {
                // Same null-to-empty rule as CardNo; the class keeps MemberID and CardNo as
                // independent strings and never checks one against the other.
                if (this._MemberID == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._MemberID;
                }
            }
            set
            {
                this._MemberID = value;
            }
        }
        /// <summary>
        /// 姓名
        /// </summary>
        private String _Name;
        /// <summary>
        /// 姓名
        /// </summary>
        public String Name
        {
            get
            {
                // An unset name reads as "", so display code shows a blank rather than failing on
                // null.
                if (this._Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Name;
                }
            }
            set
            {
                this._Name = value;
            }
        }
        /// <summary>
        /// 性别
        /// </summary>
        private String _Sex;
        /// <summary>
        /// 性别
        /// </summary>
        public String Sex
        {
            get
            {
                // Kept as free text; no fixed set of values is enforced here, and an unset value
                // reads as "".
                if (this._Sex == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Sex;
                }
            }
            set
            {
                this._Sex = value;
            }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        private String _MobileNo;
        /// <summary>
        /// 手机号
        /// </summary>
        public String MobileNo
        {
            get
            {
                // No format or length check is applied; any string, including "", is kept as
                // given.
                if (this._MobileNo == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._MobileNo;
                }
            }
            set
            {
                this._MobileNo = value;
            }
        }
        /// <summary>
        /// 交易号
        /// </summary>
        private String _BizNo;
        /// <summary>
        /// 交易号
        /// </summary>
        public String BizNo
        {
            get
            {
                // Because the getter never returns null, code that looks for a missing transaction
                // number has to test for an empty string, for example with string.IsNullOrEmpty,
                // not for null.
                if (this._BizNo == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._BizNo;
                }
            }
            set
            {
                this._BizNo = value;
            }
        }
        /// <summary>
        /// 充值日期
        /// </summary>
        private DateTime _Charge_Date;
        /// <summary>
        /// 充值日期
        /// </summary>
        public DateTime Charge_Date
        {
            // DateTime is a value type, so an unset charge date reads as DateTime.MinValue rather
            // than null; code that needs to know whether a date was assigned has to compare
            // against that value.
            get
            {
                return this._Charge_Date;
            }
            set
            {
                this._Charge_Date = value;
            }
        }
        /// <summary>
        /// 操作员代码
        /// </summary>
        private String _Operator_Code;
        /// <summary>
        /// 操作员代码
        /// </summary>
        public String Operator_Code
        {
            get
            {
                // Operator_Code and Operator_Name are stored separately, and setting one never
                // updates the other.
                if (this._Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Operator_Code;
                }
            }
            set
            {
                this._Operator_Code = value;
            }
        }
        /// <summary>
        /// 操作员名称
        /// </summary>
        private String _Operator_Name;
        /// <summary>
        /// 操作员名称
        /// </summary>
        public String Operator_Name
        {
            get
            {
                if (this._Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Operator_Name;
                }
            }
            set
            {
                this._Operator_Name = value;
            }
        }
        /// <summary>
        /// 店铺代码
        /// </summary>
        private String _Shop_Code;
        /// <summary>
        /// 店铺代码
        /// </summary>
        public String Shop_Code
        {
            get
            {
                // Shop_Code and Shop_Name are independent strings; the class keeps no link between
                // a code and its name.
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Code;
                }
            }
            set
            {
                this._Shop_Code = value;
            }
        }
        /// <summary>
        /// 店铺名称
        /// </summary>
        private String _Shop_Name;
        /// <summary>
        /// 店铺名称
        /// </summary>
        public String Shop_Name
        {
            get
            {
                if (this._Shop_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Name;
                }
            }
            set
            {
                this._Shop_Name = value;
            }
        }
        /// <summary>
        /// 支付方式代码
        /// </summary>
        private String _PayType_Code;
        /// <summary>
        /// 支付方式代码
        /// </summary>
        public String PayType_Code
        {
            get
            {
                // Only the code text is stored; it is not looked up, so an unknown code is kept as
                // it is and PayType_Name is not filled in from it.
                if (this._PayType_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._PayType_Code;
                }
            }
            set
            {
                this._PayType_Code = value;
            }
        }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        private String _PayType_Name;
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public String PayType_Name
        {
            get
            {
                if (this._PayType_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._PayType_Name;
                }
            }
            set
            {
                this._PayType_Name = value;
            }
        }
        /// <summary>
        /// 支付金额
        /// </summary>
        private Decimal _Pay_Amount;
        /// <summary>
        /// 支付金额
        /// </summary>
        public Decimal Pay_Amount
        {
            // Decimal defaults to 0, and the sign is not checked, so a negative amount is stored
            // exactly as given.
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
        /// 充值类型：010101=手工充值 010102=领取充值 010103=返利充值 010104=嘉奖充值 010105=赠送充值 010201=订单扣回 010202=手工扣款 010203=交易扣回 010204=过期扣回
        /// </summary>
        private String _Charge_Type;
        /// <summary>
        /// 充值类型：010101=手工充值 010102=领取充值 010103=返利充值 010104=嘉奖充值 010105=赠送充值 010201=订单扣回 010202=手工扣款 010203=交易扣回 010204=过期扣回
        /// </summary>
        public String Charge_Type
        {
            get
            {
                // The codes listed for this field are not enforced: any string is accepted, and an
                // unset value reads as "", which matches none of them.
                if (this._Charge_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Charge_Type;
                }
            }
            set
            {
                this._Charge_Type = value;
            }
        }
        /// <summary>
        /// 赠送金额
        /// </summary>
        private Decimal _Donate_Amount;
        /// <summary>
        /// 赠送金额
        /// </summary>
        public Decimal Donate_Amount
        {
            // Donate_Amount is stored independently and defaults to 0; assigning it changes no
            // other amount.
            get
            {
                return this._Donate_Amount;
            }
            set
            {
                this._Donate_Amount = value;
            }
        }
        /// <summary>
        /// 充值总金额
        /// </summary>
        private Decimal _Charge_Amount;
        /// <summary>
        /// 充值总金额
        /// </summary>
        public Decimal Charge_Amount
        {
            // Charge_Amount is not derived from Pay_Amount and Donate_Amount; with Pay_Amount 100
            // and Donate_Amount 20 it stays at 0 until a caller sets it, and nothing keeps the
            // three values consistent.
            get
            {
                return this._Charge_Amount;
            }
            set
            {
                this._Charge_Amount = value;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private String _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get
            {
                // Free text with no length limit; null reads as "".
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Remark;
                }
            }
            set
            {
                this._Remark = value;
            }
        }
        /// <summary>
        /// 单据状态:0=未支付,1=支付成功
        /// </summary>
        private String _Bill_Status;
        /// <summary>
        /// 单据状态:0=未支付,1=支付成功
        /// </summary>
        public String Bill_Status
        {
            get
            {
                // The status is a string, so the listed values are compared as text ("0", "1"); an
                // unset status reads as "", which is neither of them.
                if (this._Bill_Status == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Bill_Status;
                }
            }
            set
            {
                this._Bill_Status = value;
            }
        }
        /// <summary>
        /// 单据类型:1=储值锁定,2=储值确定
        /// </summary>
        private String _Bill_Type;
        /// <summary>
        /// 单据类型:1=储值锁定,2=储值确定
        /// </summary>
        public String Bill_Type
        {
            get
            {
                // Like Bill_Status, this is plain text; any value is accepted, and an unset one
                // reads as "".
                if (this._Bill_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Bill_Type;
                }
            }
            set
            {
                this._Bill_Type = value;
            }
        }
        /// <summary>
        /// 原始储值单交易号
        /// </summary>
        private String _BCX_BizNo;
        /// <summary>
        /// 原始储值单交易号
        /// </summary>
        public String BCX_BizNo
        {
            get
            {
                // Holds another transaction's number as plain text; nothing here checks that it
                // names an existing record or that it differs from BizNo.
                if (this._BCX_BizNo == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._BCX_BizNo;
                }
            }
            set
            {
                this._BCX_BizNo = value;
            }
        }
        /// <summary>
        /// 储值类型消费交易号
        /// </summary>
        private String _CX_BizNo;
        /// <summary>
        /// 储值类型消费交易号
        /// </summary>
        public String CX_BizNo
        {
            get
            {
                // Stored independently of BizNo and BCX_BizNo; an unset value reads as "".
                if (this._CX_BizNo == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._CX_BizNo;
                }
            }
            set
            {
                this._CX_BizNo = value;
            }
        }
        /// <summary>
        /// 是否已经结算
        /// </summary>
        private String _Settle_Account_Flag;
        /// <summary>
        /// 是否已经结算
        /// </summary>
        public String Settle_Account_Flag
        {
            get
            {
                // A string rather than a bool, with no values defined in this class; an unset flag
                // reads as "", so callers must decide how to treat that case.
                if (this._Settle_Account_Flag == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Settle_Account_Flag;
                }
            }
            set
            {
                this._Settle_Account_Flag = value;
            }
        }
        /// <summary>
        /// 线上支付的订单号
        /// </summary>
        private String _Payonline_OrderNo;
        /// <summary>
        /// 线上支付的订单号
        /// </summary>
        public String Payonline_OrderNo
        {
            get
            {
                // Stored as text with no format check; an unset value reads as "".
                if (this._Payonline_OrderNo == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Payonline_OrderNo;
                }
            }
            set
            {
                this._Payonline_OrderNo = value;
            }
        }

        /// <summary>
        /// Returns a new, separate instance holding a copy of every property of this record; later
        /// changes to either object do not show up in the other.
        /// </summary>
        public WalletChargeInfo Clone()
        {
            // A new instance starts with every field at its default, so a property left out of the
            // assignments below would stay null, 0 or DateTime.MinValue in the copy.
            WalletChargeInfo result = new WalletChargeInfo();
            result.RID = this.RID;
            // Reading through the getter turns a null source field into "", so the copy's field
            // holds "" where the source's held null; a serializer that writes fields, as
            // [Serializable] runtime serialization does, records the two objects differently.
            result.CardNo = this.CardNo;
            result.MemberID = this.MemberID;
            result.Name = this.Name;
            result.Sex = this.Sex;
            result.MobileNo = this.MobileNo;
            result.BizNo = this.BizNo;
            // DateTime and Decimal are value types, so these assignments give the copy its own
            // values.
            result.Charge_Date = this.Charge_Date;
            result.Operator_Code = this.Operator_Code;
            result.Operator_Name = this.Operator_Name;
            result.Shop_Code = this.Shop_Code;
            result.Shop_Name = this.Shop_Name;
            result.PayType_Code = this.PayType_Code;
            result.PayType_Name = this.PayType_Name;
            result.Pay_Amount = this.Pay_Amount;
            // The code is copied as text with no check, so an unlisted code passes unchanged into
            // the copy.
            result.Charge_Type = this.Charge_Type;
            result.Donate_Amount = this.Donate_Amount;
            result.Charge_Amount = this.Charge_Amount;
            result.Remark = this.Remark;
            result.Bill_Status = this.Bill_Status;
            result.Bill_Type = this.Bill_Type;
            result.BCX_BizNo = this.BCX_BizNo;
            result.CX_BizNo = this.CX_BizNo;
            result.Settle_Account_Flag = this.Settle_Account_Flag;
            result.Payonline_OrderNo = this.Payonline_OrderNo;

            // Strings are immutable, so the source and the copy may share the same string objects
            // without a change to one ever appearing in the other.
            return result;
        }
    }
}
