/*
 * Serializable record of an order whose payment failed: order and interface identifiers, the
 * business object it belongs to, member contact details, the amount, creation and last-attempt
 * times, the attempt count and the failure reason. String properties map a null backing field to
 * string.Empty on read. The int, decimal and DateTime properties are value types and simply return
 * their fields. Clone builds a new instance and copies all seventeen properties through those
 * getters.
 */
using System;

namespace PRINENOR.Modules.Payonline.Core.Models
{
    /// <summary>
    /// 类:支付失败订单信息表
    /// </summary>
    [Serializable]
    public class PayonlineFailedOrderInfo
    {
        #region 私有变量
        /// <summary>
        /// Value-type fields start at their defaults: RID and Pay_Try_Times at 0, Order_Charges at
        /// 0m and both dates at DateTime.MinValue. A null check therefore cannot tell an unset date
        /// from a real one.
        /// </summary>
        private int _RID;
        private string _Order_No;
        private string _Payment_Interface_ID;
        private string _Payment_Interface_Name;
        private string _Seller_ID;
        private string _PaymentPlat_Trade_No;
        private string _Biz_Type;
        private string _Biz_No;
        private string _CardNo;
        private string _MemberID;
        private string _Member_Name;
        private string _MobileNo;
        private decimal _Order_Charges;
        private DateTime _Order_Create_Date;
        private DateTime _Last_Pay_Date;
        private int _Pay_Try_Times;
        private string _Failed_Reason;
        #endregion
        
        #region 实体属性
        /// <summary>
        /// 序号
        /// </summary>
        public int RID
        {
            // RID is a plain int with no range check, and a newly constructed instance reports 0.
            get { return _RID;}
            set { _RID = value;}
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public string Order_No
        {
            // The same null-to-empty getter recurs in every string property below. Setters never
            // check their input, so null, empty or any text is stored as given.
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
        /// 产品ID
        /// </summary>
        public string Seller_ID
        {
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
            set { _PaymentPlat_Trade_No = value;}
        }

        /// <summary>
        /// 业务对象类型
        /// 会员充值，其他
        /// </summary>
        public string Biz_Type
        {
            // Biz_Type is stored as free text, and the two kinds listed above are not enforced, so
            // any string or an empty one is accepted.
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
        /// 订单金额
        /// </summary>
        public decimal Order_Charges
        {
            // Order_Charges is a decimal with no sign or scale check, so negative amounts or
            // amounts with many decimal places are stored unchanged. Decimal keeps exact base-ten
            // values such as 0.1m without binary rounding.
            get { return _Order_Charges;}
            set { _Order_Charges = value;}
        }

        /// <summary>
        /// 订单创建日期
        /// </summary>
        public DateTime Order_Create_Date
        {
            // Order_Create_Date and Last_Pay_Date get no DateTimeKind handling here, so whatever
            // kind the caller sets is kept. They are not checked against each other either, so
            // Last_Pay_Date can hold an earlier time than Order_Create_Date.
            get { return _Order_Create_Date;}
            set { _Order_Create_Date = value;}
        }

        /// <summary>
        /// 最后支付日期
        /// </summary>
        public DateTime Last_Pay_Date
        {
            get { return _Last_Pay_Date;}
            set { _Last_Pay_Date = value;}
        }

        /// <summary>
        /// 支付尝试次数
        /// </summary>
        public int Pay_Try_Times
        {
            // This class never increments Pay_Try_Times; the caller must set it, and no upper
            // limit or non-negative check is applied.
            get { return _Pay_Try_Times;}
            set { _Pay_Try_Times = value;}
        }

        /// <summary>
        /// 支付失败原因
        /// </summary>
        public string Failed_Reason
        {
            // Failed_Reason reads as empty both when never set and when set to an empty string, so
            // the property cannot tell those two cases apart.
            get 
            {
                if (_Failed_Reason == null)
                {
                    return string.Empty;
                }
                return _Failed_Reason;
            }
            set { _Failed_Reason = value;}
        }
        #endregion
        
        #region 实体克隆
        /// <summary>
        /// 实体克隆
        /// </summary>
        public PayonlineFailedOrderInfo Clone()
        {
            // Each string passes through its getter, so null fields in the source become
            // string.Empty in the clone. Value types are copied and strings are immutable, so
            // later changes to either instance do not show in the other.
            PayonlineFailedOrderInfo info = new PayonlineFailedOrderInfo();
            
            info.RID = RID;
            info.Order_No = Order_No;
            info.Payment_Interface_ID = Payment_Interface_ID;
            info.Payment_Interface_Name = Payment_Interface_Name;
            info.Seller_ID = Seller_ID;
            info.PaymentPlat_Trade_No = PaymentPlat_Trade_No;
            info.Biz_Type = Biz_Type;
            info.Biz_No = Biz_No;
            info.CardNo = CardNo;
            info.MemberID = MemberID;
            info.Member_Name = Member_Name;
            info.MobileNo = MobileNo;
            info.Order_Charges = Order_Charges;
            info.Order_Create_Date = Order_Create_Date;
            info.Last_Pay_Date = Last_Pay_Date;
            info.Pay_Try_Times = Pay_Try_Times;
            info.Failed_Reason = Failed_Reason;
            
            return info;
        }
        #endregion
    }
}
