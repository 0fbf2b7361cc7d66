/*
 * Serializable record of a temporary payment order. It carries the same order, factory, interface,
 * seller, business-object, member, shop and operator fields as PayonlineSucOrderInfo. It adds the
 * amount due, a paid flag, the last payment attempt time, the attempt count and a failure reason,
 * as PayonlineFailedOrderInfo has. String getters return string.Empty for a null backing field,
 * while RID, Order_Charges, both dates and Pay_Try_Times are value types returned as stored. Clone
 * creates a new instance and copies all twenty-seven properties through the getters.
 */
using System;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// 类:支付临时订单信息
    /// </summary>
    [Serializable]
    public class PayonlineTempOrderInfo
    {
        #region 私有变量
        /// <summary>
        /// Each backing field starts at its type default: strings null, RID and Pay_Try_Times 0,
        /// Order_Charges 0m and both dates DateTime.MinValue. Field-based serialization writes
        /// these raw values, so an unset string is written as null although it reads as empty.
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

        private decimal _Order_Charges;

        private string _Product_Desc;

        /// <summary>
        /// IsPayed is a string, not a bool, and nothing here restricts its values. An unset flag
        /// reads as empty, so it matches no particular marker by equality.
        /// </summary>
        private string _IsPayed;

        private DateTime _Order_Create_Date;

        private DateTime _Last_Pay_Date;

        private int _Pay_Try_Times;

        private string _Failed_Reason;
        private string _BizTransaction_Type;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Operator_Code;
        private string _Operator_Name;
        #endregion

        #region 实体属性
        /// <summary>
        /// 序号
        /// </summary>
        public int RID
        {
            // RID is a plain int, unchecked, reading 0 until set.
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public string Order_No
        {
            // This getter, returning string.Empty for a null field, repeats for every string
            // property. Setters store null, empty or any text unchanged.
            get
            {
                if (_Order_No == null)
                {
                    return string.Empty;
                }
                return _Order_No;
            }
            set { _Order_No = value; }
        }

        /// <summary>
        /// 支付厂商编码
        /// </summary>
        public string Factory_Code
        {
            // The factory and interface codes and names are four independent strings. Nothing here
            // keeps a name in step with its code or checks either against PaymentFactoryInfo or
            // PaymentInterfaceInfo.
            get
            {
                if (_Factory_Code == null)
                {
                    return string.Empty;
                }
                return _Factory_Code;
            }
            set { _Factory_Code = value; }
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
            set { _Factory_Name = value; }
        }

        /// <summary>
        /// 支付接口标识
        /// </summary>
        public string Payment_Interface_ID
        {
            get
            {
                if (_Payment_Interface_ID == null)
                {
                    return string.Empty;
                }
                return _Payment_Interface_ID;
            }
            set { _Payment_Interface_ID = value; }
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
            set { _Payment_Interface_Name = value; }
        }

        /// <summary>
        /// 商家应用识别号（产品ID）
        /// </summary>
        public string Seller_ID
        {
            // Seller_ID, Seller_Account_No and PaymentPlat_Trade_No are free strings with no
            // format or uniqueness check.
            get
            {
                if (_Seller_ID == null)
                {
                    return string.Empty;
                }
                return _Seller_ID;
            }
            set { _Seller_ID = value; }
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
            set { _Seller_Account_No = value; }
        }

        /// <summary>
        /// 支付流水号
        /// </summary>
        public string PaymentPlat_Trade_No
        {
            get
            {
                if (_PaymentPlat_Trade_No == null)
                {
                    return string.Empty;
                }
                return _PaymentPlat_Trade_No;
            }
            set { _PaymentPlat_Trade_No = value; }
        }

        /// <summary>
        /// 业务对象类型
        /// 会员充值，其他
        /// </summary>
        public string Biz_Type
        {
            // Biz_Type and BizTransaction_Type are separate fields. The kinds listed in their
            // comments are not enforced, and the two can disagree.
            get 
            {
                if (_Biz_Type == null)
                {
                    return string.Empty;
                }
                return _Biz_Type;
            }
            set { _Biz_Type = value; }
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
            set { _Biz_No = value; }
        }

        /// <summary>
        /// 会员卡号(会员消费等业务时使用)
        /// </summary>
        public string CardNo
        {
            // Member fields are stored as given, without format checks on the card or phone
            // number.
            get
            {
                if (_CardNo == null)
                {
                    return string.Empty;
                }
                return _CardNo;
            }
            set { _CardNo = value; }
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
            set { _MemberID = value; }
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
            set { _Member_Name = value; }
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
            set { _MobileNo = value; }
        }

        /// <summary>
        /// 订单总金额
        /// 包括商品金额、运费、其他
        /// </summary>
        public decimal Order_Charges
        {
            // Order_Charges is a single decimal total; the parts named in its comment are not
            // stored separately, so this class cannot split it back. No sign or scale check is
            // applied, and the value is kept exactly in base ten, so 25.50m stays 25.50m.
            get { return _Order_Charges; }
            set { _Order_Charges = value; }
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
            set { _Product_Desc = value; }
        }

        /// <summary>
        /// 是否支付
        /// </summary>
        public string IsPayed
        {
            get
            {
                if (_IsPayed == null)
                {
                    return string.Empty;
                }
                return _IsPayed;
            }
            set { _IsPayed = value; }
        }

        /// <summary>
        /// 订单创建日期
        /// </summary>
        public DateTime Order_Create_Date
        {
            // Order_Create_Date and Last_Pay_Date are not checked against each other. An unset
            // Last_Pay_Date reads DateTime.MinValue rather than null.
            get { return _Order_Create_Date; }
            set { _Order_Create_Date = value; }
        }

        /// <summary>
        /// 最后支付日期
        /// </summary>
        public DateTime Last_Pay_Date
        {
            get { return _Last_Pay_Date; }
            set { _Last_Pay_Date = value; }
        }

        /// <summary>
        /// 支付尝试次数
        /// </summary>
        public int Pay_Try_Times
        {
            // This class never increments Pay_Try_Times; whoever records an attempt must set it,
            // and no limit or non-negative check is made.
            get { return _Pay_Try_Times; }
            set { _Pay_Try_Times = value; }
        }

        /// <summary>
        /// 支付失败原因
        /// </summary>
        public string Failed_Reason
        {
            // Failed_Reason reads as empty both when never set and when set to empty, so the
            // property cannot tell those two cases apart.
            get
            {
                if (_Failed_Reason == null)
                {
                    return string.Empty;
                }
                return _Failed_Reason;
            }
            set { _Failed_Reason = value; }
        }
        /// <summary>
        /// 交易类型（会员购物、会员充值）
        /// </summary>
        public string BizTransaction_Type
        {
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
            // The shop and operator codes and names are independent strings, and a name is never
            // looked up from its code.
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
        #endregion

        #region 实体克隆
        /// <summary>
        /// 实体克隆
        /// </summary>
        public PayonlineTempOrderInfo Clone()
        {
            // Strings pass through their getters, so null source fields become string.Empty in the
            // clone. Value types copy by value and strings are immutable, so later changes to
            // either instance do not reach the other.
            PayonlineTempOrderInfo info = new PayonlineTempOrderInfo();

            // RID is copied too, so the clone keeps the same sequence number as its source.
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
            info.Order_Charges = Order_Charges;
            info.Product_Desc = Product_Desc;
            // IsPayed and Pay_Try_Times are copied as they stand, so the clone starts with the
            // same payment state and attempt count.
            info.IsPayed = IsPayed;
            info.Order_Create_Date = Order_Create_Date;
            info.Last_Pay_Date = Last_Pay_Date;
            info.Pay_Try_Times = Pay_Try_Times;
            info.Failed_Reason = Failed_Reason;
            info.BizTransaction_Type = BizTransaction_Type;
            info.Shop_Code = Shop_Code;
            info.Shop_Name = Shop_Name;
            info.Operator_Code = Operator_Code;
            // Operator_Name is the last of twenty-seven properties copied. A property added to the
            // class must be added here too, or the clone leaves it at its default.
            info.Operator_Name = Operator_Name;

            return info;
        }
        #endregion
    }
}
