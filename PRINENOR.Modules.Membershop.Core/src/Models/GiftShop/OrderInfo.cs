/*
 * Holds one gift shop order: the order number, member, cost and freight, payment and delivery
 * methods, transaction type, recipient contact details and address, status, creation time and
 * shipping details. The address is split into province, city and district codes and names. It also
 * carries three child lists: line items, payment logs and operation logs. String properties never
 * return null and read string.Empty for a null field. Each list property creates an empty list on
 * first read when its field is null, so callers can add to Items, PayLogs or OprLogs without a
 * null check. Unlike most other models here, it has no Clone method.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 订单
    /// </summary>
    [Serializable]
    public class OrderInfo
    {
        private int _RID;
        /// <summary>
        /// _Order_No is the text order number, separate from the int _RID, and nothing here
        /// generates or checks either one.
        /// </summary>
        private string _Order_No;
        /// <summary>
        /// _MemberID is a string rather than an int, so any text is accepted as a member
        /// identifier.
        /// </summary>
        private string _MemberID;
        private string _Member_Name;
        /// <summary>
        /// A decimal with no range check, holding whatever was assigned.
        /// </summary>
        private decimal _Order_Costs;//订单总费用
        private decimal _Freight;
        private string _PayType_Code;
        private string _PayType_Name;
        /// <summary>
        /// The transaction type is a free string, and the summary's two kinds are not enforced.
        /// </summary>
        private string _Order_TransactionType;
        private string _Delivery_Code;
        private string _Delivery_Name;
        private string _Customer_Name;
        private string _Customer_Mobile;
        private string _Customer_Phone;
        private string _Customer_Email;
        /// <summary>
        /// Each address level keeps a code and a name side by side. Changing a code leaves its name
        /// untouched, so both must be set together to stay consistent.
        /// </summary>
        private string _Province_Code;//省份
        private string _Province_Name;
        private string _City_Code;//城市
        private string _City_Name;
        private string _District_Code;//地区
        private string _District_Name;
        private string _Address;
        private string _Order_Status;
        /// <summary>
        /// _Create_Date is a non-nullable DateTime and reads DateTime.MinValue for an order whose
        /// time was never set.
        /// </summary>
        private DateTime _Create_Date;
        private string _Express_Company_Code;
        private string _Express_Company_Name;
        private string _TrackingNo;
        /// <summary>
        /// The three list fields start null and are filled lazily by their getters. The class
        /// declares no constructor that could initialise them earlier.
        /// </summary>
        private List<OrderItemInfo> _Items;        
        private List<OrderPayLogInfo> _PayLogs;
        private List<OrderOprLogInfo> _OprLogs;

        /// <summary>
        /// 业务编号
        /// </summary>
        public int RID
        {
            get
            {
                return _RID;
            }
            set
            {
                _RID = value;
            }
        }

        /// <summary>
        /// 订单号
        /// </summary>
        public string Order_No
        {
            get
            {
                // Null maps to string.Empty without writing back. Every string property in this
                // class repeats this check.
                if (_Order_No == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Order_No;
                }
            }
            set
            {
                _Order_No = value;
            }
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
                else
                {
                    return _MemberID;
                }
            }
            set
            {
                _MemberID = value;
            }
        }

        /// <summary>
        /// 会员姓名
        /// </summary>
        public string Member_Name
        {
            get
            {
                if (_Member_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Member_Name;
                }
            }
            set
            {
                _Member_Name = value;
            }
        }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal Order_Costs
        {
            // Returns the stored decimal unchanged and sums nothing. For example, Items with
            // Amounts totalling 100 and a Freight of 10 leave Order_Costs at whatever value was
            // set, not 110.
            get
            {
                return _Order_Costs;
            }
            set
            {
                _Order_Costs = value;
            }
        }

        /// <summary>
        /// 运费
        /// </summary>
        public decimal Freight
        {
            // Freight is kept apart from Order_Costs, and no total of the two is computed here.
            get
            {
                return _Freight;
            }
            set
            {
                _Freight = value;
            }
        }

        /// <summary>
        /// 付款方式代码
        /// </summary>
        public string PayType_Code
        {
            // The payment method, like the delivery method, keeps a code and a display name that
            // nothing here ties together.
            get
            {
                if (_PayType_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _PayType_Code;
                }
            }
            set
            {
                _PayType_Code = value;
            }
        }

        /// <summary>
        /// 付款方式名称
        /// </summary>
        public string PayType_Name
        {
            get
            {
                if (_PayType_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _PayType_Name;
                }
            }
            set
            {
                _PayType_Name = value;
            }
        }

        /// <summary>
        /// 订单交易类型 订货单、退货单
        /// </summary>
        public string Order_TransactionType
        {
            get
            {
                if (_Order_TransactionType == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Order_TransactionType;
                }
            }
            set
            {
                _Order_TransactionType = value;
            }
        }

        /// <summary>
        /// 配送方式代码
        /// </summary>
        public string Delivery_Code
        {
            get
            {
                if (_Delivery_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Delivery_Code;
                }
            }
            set
            {
                _Delivery_Code = value;
            }
        }

        /// <summary>
        /// 配送方式名称
        /// </summary>
        public string Delivery_Name
        {
            get
            {
                if (_Delivery_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Delivery_Name;
                }
            }
            set
            {
                _Delivery_Name = value;
            }
        }

        /// <summary>
        /// 收货人姓名
        /// </summary>
        public string Customer_Name
        {
            get
            {
                // The recipient's name is stored separately from Member_Name, so the two can
                // differ on the same order.
                if (_Customer_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Customer_Name;
                }
            }
            set
            {
                _Customer_Name = value;
            }
        }

        /// <summary>
        /// 收货人手机
        /// </summary>
        public string Customer_Mobile
        {
            get
            {
                // Mobile, landline and email are separate strings. None is validated or required
                // here, and each reads "" when unset.
                if (_Customer_Mobile == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Customer_Mobile;
                }
            }
            set
            {
                _Customer_Mobile = value;
            }
        }

        /// <summary>
        /// 收货人座机
        /// </summary>
        public string Customer_Phone
        {
            get
            {
                if (_Customer_Phone == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Customer_Phone;
                }
            }
            set
            {
                _Customer_Phone = value;
            }
        }

        /// <summary>
        /// 收货人邮箱
        /// </summary>
        public string Customer_Email
        {
            get
            {
                if (_Customer_Email == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Customer_Email;
                }
            }
            set
            {
                _Customer_Email = value;
            }
        }

        /// <summary>
        /// 省份代码
        /// </summary>
        public string Province_Code
        {
            get
            {
                if (_Province_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Province_Code;
                }
            }
            set
            {
                _Province_Code = value;
            }
        }

        /// <summary>
        /// 省份
        /// </summary>
        public string Province_Name
        {
            get
            {
                if (_Province_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Province_Name;
                }
            }
            set
            {
                _Province_Name = value;
            }
        }

        /// <summary>
        /// 城市代码
        /// </summary>
        public string City_Code
        {
            get
            {
                if (_City_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _City_Code;
                }
            }
            set
            {
                _City_Code = value;
            }
        }

        /// <summary>
        /// 城市名称
        /// </summary>
        public string City_Name
        {
            get
            {
                if (_City_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _City_Name;
                }
            }
            set
            {
                _City_Name = value;
            }
        }

        /// <summary>
        /// 地区代码
        /// </summary>
        public string District_Code
        {
            get
            {
                if (_District_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _District_Code;
                }
            }
            set
            {
                _District_Code = value;
            }
        }

        /// <summary>
        /// 地区名称
        /// </summary>
        public string District_Name
        {
            get
            {
                if (_District_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _District_Name;
                }
            }
            set
            {
                _District_Name = value;
            }
        }

        /// <summary>
        /// 详细地址
        /// </summary>
        public string Address
        {
            // Address holds only the detail line. Province, city and district stay in their own
            // fields and are not combined here.
            get
            {
                if (_Address == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Address;
                }
            }
            set
            {
                _Address = value;
            }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        public string Order_Status
        {
            // Order_Status is free text. This class defines no status values and no rules for
            // moving between them, and an unset status reads as "".
            get
            {
                if (_Order_Status == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Order_Status;
                }
            }
            set
            {
                _Order_Status = value;
            }
        }

        /// <summary>
        /// 下单时间
        /// </summary>
        public DateTime Create_Date
        {
            get
            {
                return _Create_Date;
            }
            set
            {
                _Create_Date = value;
            }
        }

        /// <summary>
        /// 快递公司代码
        /// </summary>
        public string Express_Company_Code
        {
            get
            {
                if (_Express_Company_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Express_Company_Code;
                }
            }
            set
            {
                _Express_Company_Code = value;
            }
        }

        /// <summary>
        /// 快递公司名称
        /// </summary>
        public string Express_Company_Name
        {
            get
            {
                if (_Express_Company_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Express_Company_Name;
                }
            }
            set
            {
                _Express_Company_Name = value;
            }
        }

        /// <summary>
        /// 运单号
        /// </summary>
        public string TrackingNo
        {
            // TrackingNo and the express company fields read "" until set, so a missing tracking
            // number shows up as an empty string, never null.
            get
            {
                if (_TrackingNo == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _TrackingNo;
                }
            }
            set
            {
                _TrackingNo = value;
            }
        }

        /// <summary>
        /// 订单明细
        /// </summary>
        public List<OrderItemInfo> Items
        {
            get
            {
                // On the first read of a null field, a new empty list is created and stored. Every
                // later read returns that same list, so additions made through the getter persist
                // on the order.
                if (_Items == null)
                {
                    _Items = new List<OrderItemInfo>();
                }
                return _Items;
            }
            // Assigning null is accepted, and the next read replaces it with a fresh empty list,
            // so Items = null followed by Items.Count gives 0 rather than an exception. Assigning
            // an existing list stores that same list, so later changes to it are visible through
            // the order.
            set
            {
                _Items = value;
            }
        }

        /// <summary>
        /// 支付日志
        /// </summary>
        public List<OrderPayLogInfo> PayLogs
        {
            get
            {
                // Uses the same lazy creation as Items: the first read of a null field stores and
                // returns a new empty list.
                if (_PayLogs == null)
                {
                    _PayLogs = new List<OrderPayLogInfo>();
                }
                return _PayLogs;
            }
            set
            {
                _PayLogs = value;
            }
        }

        /// <summary>
        /// 操作日志
        /// </summary>
        public List<OrderOprLogInfo> OprLogs
        {
            get
            {
                // Uses the same lazy pattern again. The field itself stays null until the property
                // is first read or set, even though OprLogs never returns null.
                if (_OprLogs == null)
                {
                    _OprLogs = new List<OrderOprLogInfo>();
                }
                return _OprLogs;
            }
            set
            {
                _OprLogs = value;
            }
        }
    }
}
