/*
 * Represents an order header together with its child collections: item lines, payment records and
 * operation log entries. Header fields cover the order number, member, costs and freight, payment
 * and delivery choice, contact and address details, status, creation date and shipment tracking.
 * String properties read back as string.Empty when null, and each list property creates an empty
 * list on first read, so callers can add to Items, PayLogs or OprLogs without a null check. Clone
 * copies the header fields and then builds new lists holding a Clone of each child, so the copy
 * shares no list with the source.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.ObneVel.Core.Model.GiftShop
{
    /// <summary>
    /// 前台订单头表
    /// </summary>
    [Serializable]
    public class OrderInfo
    {
        /// <summary>
        /// RID
        /// </summary>
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 订单编号
        /// </summary>
        private string _Order_No;
        /// <summary>
        /// No uniqueness or format check happens here.
        /// </summary>
        public string Order_No
        {
            get { if (_Order_No == null) return string.Empty; return _Order_No; }
            set { _Order_No = value; }
        }
        /// <summary>
        /// A string id, unlike the int RID; an unset value reads as string.Empty.
        /// </summary>
        private string _MemberID;
        public string MemberID
        {
            get { if (_MemberID == null) return string.Empty; return _MemberID; }
            set { _MemberID = value; }
        }
        /// <summary>
        /// 用户名称
        /// </summary>
        private string _Member_Name;
        public string Member_Name
        {
            get { if (_Member_Name == null) return string.Empty; return _Member_Name; }
            set { _Member_Name = value; }
        }
        /// <summary>
        /// 订单总额
        /// </summary>
        private decimal _Order_Costs;
        /// <summary>
        /// Order_Costs and Freight are kept separately, and nothing here derives either one from
        /// the other or from the item Amounts; items totalling 100 with freight 10 leave
        /// Order_Costs at whatever the caller stored.
        /// </summary>
        public decimal Order_Costs
        {
            get { return _Order_Costs; }
            set { _Order_Costs = value; }
        }
        /// <summary>
        /// 运费总额
        /// </summary>
        private decimal _Freight;
        public decimal Freight
        {
            get { return _Freight; }
            set { _Freight = value; }
        }
        /// <summary>
        /// 支付类型
        /// </summary>
        private string _PayType_Code;
        /// <summary>
        /// Each code and name pair (payment type, delivery, province, city, district, express
        /// company) is stored as two independent strings; the class neither looks up nor checks the
        /// name for a code.
        /// </summary>
        public string PayType_Code
        {
            get { if (_PayType_Code == null) return string.Empty; return _PayType_Code; }
            set { _PayType_Code = value; }
        }
        private string _PayType_Name;
        public string PayType_Name
        {
            get { if (_PayType_Name == null) return string.Empty; return _PayType_Name; }
            set { _PayType_Name = value; }
        }
        private string _Order_TransactionType;
        public string Order_TransactionType
        {
            get { if (_Order_TransactionType == null) return string.Empty; return _Order_TransactionType; }
            set { _Order_TransactionType = value; }
        }
        /// <summary>
        /// 配送方式
        /// </summary>
        private string _Delivery_Code;
        public string Delivery_Code
        {
            get { if (_Delivery_Code == null) return string.Empty; return _Delivery_Code; }
            set { _Delivery_Code = value; }
        }
        private string _Delivery_Name;
        public string Delivery_Name
        {
            get { if (_Delivery_Name == null) return string.Empty; return _Delivery_Name; }
            set { _Delivery_Name = value; }
        }
        /// <summary>
        /// 联系人姓名
        /// </summary>
        private string _Customer_Name;
        public string Customer_Name
        {
            get { if (_Customer_Name == null) return string.Empty; return _Customer_Name; }
            set { _Customer_Name = value; }
        }
        /// <summary>
        /// 联系人手机
        /// </summary>
        private string _Customer_Mobile;
        public string Customer_Mobile
        {
            get { if (_Customer_Mobile == null) return string.Empty; return _Customer_Mobile; }
            set { _Customer_Mobile = value; }
        }
        /// <summary>
        /// 联系人固话
        /// </summary>
        private string _Customer_Phone;
        public string Customer_Phone
        {
            get { if (_Customer_Phone == null) return string.Empty; return _Customer_Phone; }
            set { _Customer_Phone = value; }
        }
        /// <summary>
        /// 客户邮箱
        /// </summary>
        private string _Customer_Email;
        public string Customer_Email
        {
            get { if (_Customer_Email == null) return string.Empty; return _Customer_Email; }
            set { _Customer_Email = value; }
        }
        /// <summary>
        /// 省份代码
        /// </summary>
        private string _Province_Code;
        public string Province_Code
        {
            get { if (_Province_Code == null) return string.Empty; return _Province_Code; }
            set { _Province_Code = value; }
        }
        private string _Province_Name;
        public string Province_Name
        {
            get { if (_Province_Name == null) return string.Empty; return _Province_Name; }
            set { _Province_Name = value; }
        }
        /// <summary>
        /// 城市代码
        /// </summary>
        private string _City_Code;
        public string City_Code
        {
            get { if (_City_Code == null) return string.Empty; return _City_Code; }
            set { _City_Code = value; }
        }
        private string _City_Name;
        public string City_Name
        {
            get { if (_City_Name == null) return string.Empty; return _City_Name; }
            set { _City_Name = value; }
        }
        /// <summary>
        /// 地区代码
        /// </summary>
        private string _District_Code;
        public string District_Code
        {
            get { if (_District_Code == null) return string.Empty; return _District_Code; }
            set { _District_Code = value; }
        }
        private string _District_Name;
        public string District_Name
        {
            get { if (_District_Name == null) return string.Empty; return _District_Name; }
            set { _District_Name = value; }
        }
        /// <summary>
        /// 地址
        /// </summary>
        private string _Address;
        public string Address
        {
            get { if (_Address == null) return string.Empty; return _Address; }
            set { _Address = value; }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        private string _Order_Status;
        /// <summary>
        /// A string with no check on its allowed values or on the moves between them.
        /// </summary>
        public string Order_Status
        {
            get { if (_Order_Status == null) return string.Empty; return _Order_Status; }
            set { _Order_Status = value; }
        }
        /// <summary>
        /// 订单提交时间
        /// </summary>
        private DateTime _Create_Date;
        /// <summary>
        /// Unset, this reads as DateTime.MinValue.
        /// </summary>
        public DateTime Create_Date
        {
            get { return _Create_Date; }
            set { _Create_Date = value; }
        }
        /// <summary>
        /// 快递公司代码
        /// </summary>
        private string _Express_Company_Code;
        public string Express_Company_Code
        {
            get { if (_Express_Company_Code == null) return string.Empty; return _Express_Company_Code; }
            set { _Express_Company_Code = value; }
        }
        private string _Express_Company_Name;
        public string Express_Company_Name
        {
            get { if (_Express_Company_Name == null) return string.Empty; return _Express_Company_Name; }
            set { _Express_Company_Name = value; }
        }
        /// <summary>
        /// 运单号
        /// </summary>
        private string _TrackingNo;
        /// <summary>
        /// Empty until set; nothing here ties it to Express_Company_Code.
        /// </summary>
        public string TrackingNo
        {
            get { if (_TrackingNo == null) return string.Empty; return _TrackingNo; }
            set { _TrackingNo = value; }
        }


        /// <summary>
        /// 订单子项
        /// </summary>
        private List<OrderItemInfo> _Items;
        /// <summary>
        /// The list is created lazily: reading Items while _Items is null stores a new empty list,
        /// so even a getter call changes the object's state. Setting null is allowed and simply
        /// leads to a fresh empty list on the next read.
        /// </summary>
        public List<OrderItemInfo> Items
        {
            get 
            {
                if (_Items == null)
                    _Items = new List<OrderItemInfo>();

                return _Items; 
            }
            // The setter keeps the caller's list by reference, so later changes the caller makes
            // to that list appear in this order.
            set { _Items = value; }
        }

        /// <summary>
        /// 支付流水
        /// </summary>
        private List<OrderPayLogInfo> _PayLogs;
        public List<OrderPayLogInfo> PayLogs
        {
            get 
            {
                if (_PayLogs == null)
                    _PayLogs = new List<OrderPayLogInfo>();

                return _PayLogs; 
            }
            set { _PayLogs = value; }
        }

        /// <summary>
        /// 操作日志
        /// </summary>
        private List<OrderOprLogInfo> _OprLogs;
        public List<OrderOprLogInfo> OprLogs
        {
            get 
            {
                if (_OprLogs == null)
                    _OprLogs = new List<OrderOprLogInfo>();

                return _OprLogs; 
            }
            set { _OprLogs = value; }
        }

        /// <summary>
        /// Header members are value types or strings and are copied directly. The three lists are
        /// rebuilt rather than assigned, because assigning them would let the copy and the source
        /// add to or remove from the same list.
        /// </summary>
        public OrderInfo Clone()
        {
            OrderInfo cloneObj = new OrderInfo();
            // Any header property added to the class must be added here too, or the copy will keep
            // its default value.
            cloneObj.RID = this.RID;
            cloneObj.Order_No = this.Order_No;
            cloneObj.MemberID = this.MemberID;
            cloneObj.Member_Name = this.Member_Name;
            cloneObj.Order_Costs = this.Order_Costs;
            cloneObj.Freight = this.Freight;
            cloneObj.PayType_Code = this.PayType_Code;
            cloneObj.PayType_Name = this.PayType_Name;
            cloneObj.Order_TransactionType = this.Order_TransactionType;
            cloneObj.Delivery_Code = this.Delivery_Code;
            cloneObj.Delivery_Name = this.Delivery_Name;
            cloneObj.Customer_Name = this.Customer_Name;
            cloneObj.Customer_Mobile = this.Customer_Mobile;
            cloneObj.Customer_Phone = this.Customer_Phone;
            cloneObj.Customer_Email = this.Customer_Email;
            cloneObj.Province_Code = this.Province_Code;
            cloneObj.Province_Name = this.Province_Name;
            cloneObj.City_Code = this.City_Code;
            cloneObj.City_Name = this.City_Name;
            cloneObj.District_Code = this.District_Code;
            cloneObj.District_Name = this.District_Name;
            cloneObj.Address = this.Address;
            cloneObj.Order_Status = this.Order_Status;
            cloneObj.Create_Date = this.Create_Date;
            cloneObj.Express_Company_Code = this.Express_Company_Code;
            cloneObj.Express_Company_Name = this.Express_Company_Name;
            cloneObj.TrackingNo = this.TrackingNo;

            //订单子项
            List<OrderItemInfo> tmpItems = new List<OrderItemInfo>();
            // Reading this.Items goes through the lazy getter, so a source whose _Items is null
            // gains an empty list as a side effect, and the copy gets an empty list rather than
            // null. A source with two items yields a new list of two fresh OrderItemInfo copies.
            foreach (OrderItemInfo item in this.Items)
            {
                tmpItems.Add(item.Clone());
            }
            // The new list is assigned only after it is filled; with zero items the copy still
            // gets its own empty list.
            cloneObj.Items = tmpItems;

            //支付流水
            List<OrderPayLogInfo> tmpPayLogs = new List<OrderPayLogInfo>();
            // Each pay log is copied through its own Clone, so how deep this part of the copy goes
            // depends on that method.
            foreach (OrderPayLogInfo item in this.PayLogs)
            {
                tmpPayLogs.Add(item.Clone());
            }
            cloneObj.PayLogs = tmpPayLogs;

            //操作日志
            List<OrderOprLogInfo> tmpOprLogs = new List<OrderOprLogInfo>();
            // Operation log entries are copied one by one with OrderOprLogInfo.Clone, keeping
            // their order.
            foreach (OrderOprLogInfo item in this.OprLogs)
            {
                tmpOprLogs.Add(item.Clone());
            }
            cloneObj.OprLogs = tmpOprLogs;
           
            // The copy is separate at the list level: adding a line to cloneObj.Items leaves
            // this.Items unchanged.
            return cloneObj;
        }
    }
}
