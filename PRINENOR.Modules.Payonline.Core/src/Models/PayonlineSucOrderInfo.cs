/*
 * Serializable record of a successfully paid order. It combines the order's identity, the payment
 * factory and interface used, seller and buyer account details, bank and card data, amount and
 * time paid, notification data, the business object it is for, and the shop and operator involved.
 * Every string property returns string.Empty when its backing field is null, while RID,
 * Payed_Amount, Payed_Date and Order_Create_Date are value types returned as stored. Clone creates
 * a new instance and copies all thirty-nine properties through the getters.
 */
using System;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// 类:支付成功订单信息
    /// </summary>
    [Serializable]
    public class PayonlineSucOrderInfo
    {
        #region 私有变量
        /// <summary>
        /// Backing fields start null for strings and at type defaults otherwise: RID 0,
        /// Payed_Amount 0m and both DateTime fields DateTime.MinValue. Field-based serialization
        /// writes these raw values, so a null string is serialized as null even though its property
        /// reads as empty.
        /// </summary>
        private int _RID;
        private string _Order_No;
        private string _Factory_Code;
        private string _Factory_Name;
        private string _Payment_Interface_ID;
        private string _Payment_Interface_Name;
        private string _Seller_ID;
        private string _Seller_Account_No;
        private string _PaymentPlat_Trade_No;
        private string _Biz_Type;
        private string _Biz_No;
        private string _CardNo;
        private string _MemberID;
        private string _Member_Name;
        private string _MobileNo;
        private string _Buyer_ID;
        private string _Buyer_Account_No;
        private string _Buyer_Account_Name;
        private string _Certificate_Type;
        private string _Certificate_No;
        private string _Bank_Code;
        private string _Bank_Name;
        private string _Bank_Card_Type;
        private string _Pay_Type_Desc;
        private string _Product_Desc;
        private decimal _Payed_Amount;
        private DateTime _Payed_Date;
        private string _Notify_ID;
        /// <summary>
        /// Notify_Time is held as a string while Payed_Date is a DateTime. The notification time
        /// keeps whatever text it was given and is never parsed or validated here.
        /// </summary>
        private string _Notify_Time;
        private string _Notify_Type;
        private DateTime _Order_Create_Date;
        private string _Biz_ProcessResult;
        private string _Remark;
        private string _BizTransaction_Type;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Operator_Code;
        private string _Operator_Name;
        /// <summary>
        /// Is_Finished is a string flag, not a bool. Nothing restricts it to the two letters in its
        /// comment, and an unset flag reads as empty, which matches neither.
        /// </summary>
        private string _Is_Finished;
        #endregion
        
        #region 实体属性
        /// <summary>
        /// 序号
        /// </summary>
        public int RID
        {
            // RID is a plain int with no range check and reads 0 until set.
            get { return _RID;}
            set { _RID = value;}
        }
        
        /// <summary>
        /// 订单号
        /// </summary>
        public string Order_No
        {
            // Order_No follows the null-to-empty getter used by every string property in this
            // class. Setters accept null, empty or any text without checks.
            get 
            {
                if (_Order_No == null)
                {
                    return string.Empty;
                }
                return _Order_No;
            }
            set { _Order_No = value;}
        }
        
        /// <summary>
        /// 支付厂商编码
        /// </summary>
        public string Factory_Code
        {
            // Factory_Code and Factory_Name are held as two independent strings, and nothing in
            // this class keeps the name in step with the code.
            get 
            {
                if (_Factory_Code == null)
                {
                    return string.Empty;
                }
                return _Factory_Code;
            }
            set { _Factory_Code = value;}
        }
        
        /// <summary>
        /// 支付厂商名称
        /// </summary>
        public string Factory_Name
        {
            get 
            {
                if (_Factory_Name == null)
                {
                    return string.Empty;
                }
                return _Factory_Name;
            }
            set { _Factory_Name = value;}
        }
        
        /// <summary>
        /// 支付接口标识
        /// </summary>
        public string Payment_Interface_ID
        {
            // Payment_Interface_ID and Payment_Interface_Name match the names used in
            // PaymentInterfaceInfo. As with the factory fields, the two are set independently and
            // are not cross-checked.
            get 
            {
                if (_Payment_Interface_ID == null)
                {
                    return string.Empty;
                }
                return _Payment_Interface_ID;
            }
            set { _Payment_Interface_ID = value;}
        }
        
        /// <summary>
        /// 支付接口名称
        /// </summary>
        public string Payment_Interface_Name
        {
            get 
            {
                if (_Payment_Interface_Name == null)
                {
                    return string.Empty;
                }
                return _Payment_Interface_Name;
            }
            set { _Payment_Interface_Name = value;}
        }
        
        /// <summary>
        /// 商家应用识别号（产品ID）
        /// </summary>
        public string Seller_ID
        {
            // Seller_ID and Seller_Account_No are separate strings, and either may be set without
            // the other.
            get 
            {
                if (_Seller_ID == null)
                {
                    return string.Empty;
                }
                return _Seller_ID;
            }
            set { _Seller_ID = value;}
        }
        
        /// <summary>
        /// 商家账号
        /// </summary>
        public string Seller_Account_No
        {
            get 
            {
                if (_Seller_Account_No == null)
                {
                    return string.Empty;
                }
                return _Seller_Account_No;
            }
            set { _Seller_Account_No = value;}
        }
        
        /// <summary>
        /// 支付流水号
        /// </summary>
        public string PaymentPlat_Trade_No
        {
            // PaymentPlat_Trade_No gets no uniqueness or format check here, so two records can
            // carry the same value.
            get 
            {
                if (_PaymentPlat_Trade_No == null)
                {
                    return string.Empty;
                }
                return _PaymentPlat_Trade_No;
            }
            set { _PaymentPlat_Trade_No = value;}
        }
        
        /// <summary>
        /// 业务对象类型
        /// </summary>
        public string Biz_Type
        {
            // Biz_Type and Biz_No are both free text, and either may be empty without the other.
            get 
            {
                if (_Biz_Type == null)
                {
                    return string.Empty;
                }
                return _Biz_Type;
            }
            set { _Biz_Type = value;}
        }
        
        /// <summary>
        /// 业务对象编号
        /// </summary>
        public string Biz_No
        {
            get 
            {
                if (_Biz_No == null)
                {
                    return string.Empty;
                }
                return _Biz_No;
            }
            set { _Biz_No = value;}
        }
        
        /// <summary>
        /// 会员卡号(会员消费等业务时使用)
        /// </summary>
        public string CardNo
        {
            // CardNo, MemberID, Member_Name and MobileNo are stored as given, with no format check
            // on card or phone numbers. An unset value reads as empty.
            get 
            {
                if (_CardNo == null)
                {
                    return string.Empty;
                }
                return _CardNo;
            }
            set { _CardNo = value;}
        }

        /// <summary>
        /// 会员ID
        /// </summary>
        public string MemberID
        {
            get 
            {
                if (_MemberID == null)
                {
                    return string.Empty;
                }
                return _MemberID;
            }
            set { _MemberID = value;}
        }

        /// <summary>
        /// 客户（会员）姓名
        /// </summary>
        public string Member_Name
        {
            get 
            {
                if (_Member_Name == null)
                {
                    return string.Empty;
                }
                return _Member_Name;
            }
            set { _Member_Name = value;}
        }

        /// <summary>
        /// 客户（会员）手机号
        /// </summary>
        public string MobileNo
        {
            get 
            {
                if (_MobileNo == null)
                {
                    return string.Empty;
                }
                return _MobileNo;
            }
            set { _MobileNo = value;}
        }

        /// <summary>
        /// 买方ID
        /// </summary>
        public string Buyer_ID
        {
            // The three buyer fields are independent of the member fields above. No code here
            // compares them or fills one from the other.
            get 
            {
                if (_Buyer_ID == null)
                {
                    return string.Empty;
                }
                return _Buyer_ID;
            }
            set { _Buyer_ID = value;}
        }
        
        /// <summary>
        /// 买方账号
        /// </summary>
        public string Buyer_Account_No
        {
            get 
            {
                if (_Buyer_Account_No == null)
                {
                    return string.Empty;
                }
                return _Buyer_Account_No;
            }
            set { _Buyer_Account_No = value;}
        }
        
        /// <summary>
        /// 买方账户名
        /// </summary>
        public string Buyer_Account_Name
        {
            get 
            {
                if (_Buyer_Account_Name == null)
                {
                    return string.Empty;
                }
                return _Buyer_Account_Name;
            }
            set { _Buyer_Account_Name = value;}
        }
        
        /// <summary>
        /// 证件类型
        /// </summary>
        public string Certificate_Type
        {
            // Certificate_Type and Certificate_No are separate strings with no validation, so a
            // number can be stored without a type or the other way round.
            get 
            {
                if (_Certificate_Type == null)
                {
                    return string.Empty;
                }
                return _Certificate_Type;
            }
            set { _Certificate_Type = value;}
        }
        
        /// <summary>
        /// 证件编号
        /// </summary>
        public string Certificate_No
        {
            get 
            {
                if (_Certificate_No == null)
                {
                    return string.Empty;
                }
                return _Certificate_No;
            }
            set { _Certificate_No = value;}
        }
        
        /// <summary>
        /// 银行编码
        /// </summary>
        public string Bank_Code
        {
            // Bank_Code, Bank_Name and Bank_Card_Type are independent strings, and the name is not
            // derived from the code.
            get 
            {
                if (_Bank_Code == null)
                {
                    return string.Empty;
                }
                return _Bank_Code;
            }
            set { _Bank_Code = value;}
        }
        
        /// <summary>
        /// 银行名称
        /// </summary>
        public string Bank_Name
        {
            get 
            {
                if (_Bank_Name == null)
                {
                    return string.Empty;
                }
                return _Bank_Name;
            }
            set { _Bank_Name = value;}
        }
        
        /// <summary>
        /// 借贷记卡类型
        /// </summary>
        public string Bank_Card_Type
        {
            // No fixed set of card-type values is enforced, so any text is stored.
            get 
            {
                if (_Bank_Card_Type == null)
                {
                    return string.Empty;
                }
                return _Bank_Card_Type;
            }
            set { _Bank_Card_Type = value;}
        }
        
        /// <summary>
        /// 支付类型描述
        /// </summary>
        public string Pay_Type_Desc
        {
            // Pay_Type_Desc and Product_Desc are free descriptive text and read as empty when
            // unset.
            get 
            {
                if (_Pay_Type_Desc == null)
                {
                    return string.Empty;
                }
                return _Pay_Type_Desc;
            }
            set { _Pay_Type_Desc = value;}
        }
        
        /// <summary>
        /// 商品描述
        /// </summary>
        public string Product_Desc
        {
            get 
            {
                if (_Product_Desc == null)
                {
                    return string.Empty;
                }
                return _Product_Desc;
            }
            set { _Product_Desc = value;}
        }
        
        /// <summary>
        /// 已实际支付金额
        /// </summary>
        public decimal Payed_Amount
        {
            // Payed_Amount is a decimal with no sign or scale check. Decimal keeps exact base-ten
            // values, so 19.99m is stored without binary rounding. It defaults to 0m, which a
            // reader cannot tell from a real zero payment.
            get { return _Payed_Amount;}
            set { _Payed_Amount = value;}
        }
        
        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime Payed_Date
        {
            // Payed_Date defaults to DateTime.MinValue when never set. Its DateTimeKind is
            // whatever the caller supplied.
            get { return _Payed_Date;}
            set { _Payed_Date = value;}
        }
        
        /// <summary>
        /// 支付成功通知ID
        /// </summary>
        public string Notify_ID
        {
            // Notify_ID, Notify_Time and Notify_Type are kept as text. None is parsed, so a
            // malformed time string is stored unchanged.
            get 
            {
                if (_Notify_ID == null)
                {
                    return string.Empty;
                }
                return _Notify_ID;
            }
            set { _Notify_ID = value;}
        }
        
        /// <summary>
        /// 支付后台通知时间
        /// </summary>
        public string Notify_Time
        {
            // An unset notification time reads as an empty string, which is not a parseable time,
            // so any parse of it must handle the empty case.
            get 
            {
                if (_Notify_Time == null)
                {
                    return string.Empty;
                }
                return _Notify_Time;
            }
            set { _Notify_Time = value;}
        }
        
        /// <summary>
        /// 支付后台通知类型
        /// </summary>
        public string Notify_Type
        {
            get 
            {
                if (_Notify_Type == null)
                {
                    return string.Empty;
                }
                return _Notify_Type;
            }
            set { _Notify_Type = value;}
        }
        
        /// <summary>
        /// 支付前订单创建日期
        /// </summary>
        public DateTime Order_Create_Date
        {
            // Order_Create_Date is independent of Payed_Date, and no check keeps creation earlier
            // than payment.
            get { return _Order_Create_Date;}
            set { _Order_Create_Date = value;}
        }

        /// <summary>
        /// 业务对象处理结果
        /// </summary>
        public string Biz_ProcessResult
        {
            // Biz_ProcessResult is free text with no fixed set of values enforced here.
            get 
            {
                if (_Biz_ProcessResult == null)
                {
                    return string.Empty;
                }
                return _Biz_ProcessResult;
            }
            set { _Biz_ProcessResult = value;}
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get 
            {
                // Remark is free text that reads as empty when unset, and no length limit is
                // applied here.
                if (_Remark == null)
                {
                    return string.Empty;
                }
                return _Remark;
            }
            set { _Remark = value;}
        }
        
        /// <summary>
        /// 交易类型（会员购物、会员充值）
        /// </summary>
        public string BizTransaction_Type
        {
            // BizTransaction_Type is free text, and the two kinds in its comment are not enforced.
            // It is separate from Biz_Type, so the two can disagree.
            get
            {
                if (_BizTransaction_Type == null)
                {
                    return string.Empty;
                }
                return _BizTransaction_Type;
            }
            set { _BizTransaction_Type = value; }
        }
        /// <summary>
        /// 店铺编码
        /// </summary>
        public string Shop_Code
        {
            // The shop and operator codes and names are four independent strings, and a name is
            // never looked up from its code.
            get
            {
                if (_Shop_Code == null)
                {
                    return string.Empty;
                }
                return _Shop_Code;
            }
            set { _Shop_Code = value; }
        }
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string Shop_Name
        {
            get
            {
                if (_Shop_Name == null)
                {
                    return string.Empty;
                }
                return _Shop_Name;
            }
            set { _Shop_Name = value; }
        }
        /// <summary>
        /// 操作员编码
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (_Operator_Code == null)
                {
                    return string.Empty;
                }
                return _Operator_Code;
            }
            set { _Operator_Code = value; }
        }
        /// <summary>
        /// 操作员
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                {
                    return string.Empty;
                }
                return _Operator_Name;
            }
            set { _Operator_Name = value; }
        }
        /// <summary>
        /// 是否结算 N 未结算 Y 已结算
        /// </summary>
        public string Is_Finished
        {
            // The getter returns string.Empty for null, so comparing Is_Finished with either
            // letter is false for an unset record. Such a record counts as neither settled nor
            // unsettled by an equality test.
            get
            {
                if (_Is_Finished == null)
                {
                    return string.Empty;
                }
                return _Is_Finished;
            }
            set { _Is_Finished = value; }
        }
        #endregion
        
        #region 实体克隆
        /// <summary>
        /// 实体克隆
        /// </summary>
        public PayonlineSucOrderInfo Clone()
        {
            // Every string is copied through its getter, so a null field in the source becomes
            // string.Empty in the clone. Value types are copied by value and strings are
            // immutable, so changing either instance afterwards leaves the other as it was.
            PayonlineSucOrderInfo info = new PayonlineSucOrderInfo();
            
            // RID is copied too, so the clone carries the same sequence number as its source.
            info.RID = RID;
            info.Order_No = Order_No;
            info.Factory_Code = Factory_Code;
            info.Factory_Name = Factory_Name;
            info.Payment_Interface_ID = Payment_Interface_ID;
            info.Payment_Interface_Name = Payment_Interface_Name;
            info.Seller_ID = Seller_ID;
            info.Seller_Account_No = Seller_Account_No;
            info.PaymentPlat_Trade_No = PaymentPlat_Trade_No;
            info.Biz_Type = Biz_Type;
            info.Biz_No = Biz_No;
            info.CardNo = CardNo;
            info.MemberID = MemberID;
            info.Member_Name = Member_Name;
            info.MobileNo = MobileNo;
            info.Buyer_ID = Buyer_ID;
            info.Buyer_Account_No = Buyer_Account_No;
            info.Buyer_Account_Name = Buyer_Account_Name;
            info.Certificate_Type = Certificate_Type;
            info.Certificate_No = Certificate_No;
            info.Bank_Code = Bank_Code;
            info.Bank_Name = Bank_Name;
            info.Bank_Card_Type = Bank_Card_Type;
            info.Pay_Type_Desc = Pay_Type_Desc;
            info.Product_Desc = Product_Desc;
            // Payed_Amount, Payed_Date and Order_Create_Date are value types and copy exactly,
            // including their default values when never set.
            info.Payed_Amount = Payed_Amount;
            info.Payed_Date = Payed_Date;
            info.Notify_ID = Notify_ID;
            info.Notify_Time = Notify_Time;
            info.Notify_Type = Notify_Type;
            info.Order_Create_Date = Order_Create_Date;
            info.Biz_ProcessResult = Biz_ProcessResult;
            info.Remark = Remark;
            info.BizTransaction_Type = BizTransaction_Type;
            info.Shop_Code = Shop_Code;
            info.Shop_Name = Shop_Name;
            info.Operator_Code = Operator_Code;
            info.Operator_Name = Operator_Name;
            // Is_Finished is the last of the thirty-nine properties copied. A property added to
            // the class must also be added here, or the clone will leave it at its default.
            info.Is_Finished = Is_Finished;
            return info;
        }
        #endregion
    }
}
