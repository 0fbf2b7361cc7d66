/*
 * Serializable record of one renewal of a product service. It stores the charge it came from, the
 * amount and payment method, the salesman, the service end date before the renewal and the new
 * begin and end dates, how many units were added, when, the operator and shop, a status and an
 * online payment order number. ProductServiceInfo keeps these in RenewLogs and clones each one
 * when it is itself cloned. Strings read back empty when null, and dates default to
 * DateTime.MinValue.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.MemberService
{
    [Serializable]
    public class ProductServiceRenewLogInfo
    {
        /// <summary>
        /// Record key, zero until assigned.
        /// </summary>
        private int _RID;
        /// <summary>
        /// 对应的服务产品ID
        /// </summary>
        private int _ProductService_ID;
        /// <summary>
        /// 对应的收费记录ID
        /// </summary>
        private int _Consume_ID;
        /// <summary>
        /// 续费金额
        /// </summary>
        private decimal _Renew_Amount;
        /// <summary>
        /// 续费方式代码
        /// </summary>
        private string _PayType_Code;
        /// <summary>
        /// 续费方式
        /// </summary>
        private string _PayType_Name;
        /// <summary>
        /// 销售人员代码
        /// </summary>
        private string _Salesman_Code;
        /// <summary>
        /// 销售人员名称
        /// </summary>
        private string _Salesman_Name;
        /// <summary>
        /// 未续费前的服务到期时间
        /// </summary>
        private DateTime _Old_Service_EndDate;
        /// <summary>
        /// 续费后的服务开始时间
        /// </summary>
        private DateTime _Service_BeginDate;
        /// <summary>
        /// 续费后的服务到期时间
        /// </summary>
        private DateTime _Service_EndDate;
        /// <summary>
        /// 续费数量
        /// </summary>
        private int _Renew_Number;
        /// <summary>
        /// 续费名位
        /// </summary>
        private string _Renew_Unit;
        /// <summary>
        /// 续费时间
        /// </summary>
        private DateTime _Renew_Date;
        /// <summary>
        /// 操作员代码
        /// </summary>
        private string _Operator_Code;
        /// <summary>
        /// 操作员名称
        /// </summary>
        private string _Operator_Name;
        /// <summary>
        /// 门店代码
        /// </summary>
        private string _Shop_Code;
        /// <summary>
        /// 门店名称
        /// </summary>
        private string _Shop_Name;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// 续费状态
        /// </summary>
        private string _Status;
        /// <summary>
        /// 支付订单号
        /// </summary>
        private string _Payonline_OrderNo;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        public int ProductService_ID
        {
            get { return _ProductService_ID; }
            set { _ProductService_ID = value; }
        }

        /// <summary>
        /// Int link to the charge record. Nothing here checks it against Renew_Amount or against
        /// the service's own Consume_ID.
        /// </summary>
        public int Consume_ID
        {
            get { return _Consume_ID; }
            set { _Consume_ID = value; }
        }

        /// <summary>
        /// Kept as a decimal and not checked for sign.
        /// </summary>
        public decimal Renew_Amount
        {
            get { return _Renew_Amount; }
            set { _Renew_Amount = value; }
        }

        public string PayType_Code
        {
            get { return _PayType_Code == null ? string.Empty : _PayType_Code; }
            set { _PayType_Code = value; }
        }

        public string PayType_Name
        {
            get { return _PayType_Name == null ? string.Empty : _PayType_Name; }
            set { _PayType_Name = value; }
        }

        public string Salesman_Code
        {
            get { return _Salesman_Code == null ? string.Empty : _Salesman_Code; }
            set { _Salesman_Code = value; }
        }

        public string Salesman_Name
        {
            get { return _Salesman_Name == null ? string.Empty : _Salesman_Name; }
            set { _Salesman_Name = value; }
        }

        /// <summary>
        /// Old_Service_EndDate, Service_BeginDate and Service_EndDate are three independent values.
        /// This type does not compute the new dates from the old one plus Renew_Number and
        /// Renew_Unit, so callers must set all three.
        /// </summary>
        public DateTime Old_Service_EndDate
        {
            get { return _Old_Service_EndDate; }
            set { _Old_Service_EndDate = value; }
        }

        public DateTime Service_BeginDate
        {
            get { return _Service_BeginDate; }
            set { _Service_BeginDate = value; }
        }

        public DateTime Service_EndDate
        {
            get { return _Service_EndDate; }
            set { _Service_EndDate = value; }
        }

        /// <summary>
        /// Int count of units, paired with the text in Renew_Unit. It is zero when unset, and no
        /// range is enforced.
        /// </summary>
        public int Renew_Number
        {
            get { return _Renew_Number; }
            set { _Renew_Number = value; }
        }

        public string Renew_Unit
        {
            get { return _Renew_Unit == null ? string.Empty : _Renew_Unit; }
            set { _Renew_Unit = value; }
        }

        public DateTime Renew_Date
        {
            get { return _Renew_Date; }
            set { _Renew_Date = value; }
        }

        public string Operator_Code
        {
            get { return _Operator_Code == null ? string.Empty : _Operator_Code; }
            set { _Operator_Code = value; }
        }

        public string Operator_Name
        {
            get { return _Operator_Name == null ? string.Empty : _Operator_Name; }
            set { _Operator_Name = value; }
        }

        public string Shop_Code
        {
            get { return _Shop_Code == null ? string.Empty : _Shop_Code; }
            set { _Shop_Code = value; }
        }

        public string Shop_Name
        {
            get { return _Shop_Name == null ? string.Empty : _Shop_Name; }
            set { _Shop_Name = value; }
        }

        public string Remark
        {
            get { return _Remark == null ? string.Empty : _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// Free text. No allowed values are checked here.
        /// </summary>
        public string Status
        {
            get { return _Status == null ? string.Empty : _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// Reads as empty when no order number was set, so through this property a stored empty
        /// string cannot be told apart from null.
        /// </summary>
        public string Payonline_OrderNo
        {
            get { return _Payonline_OrderNo == null ? string.Empty : _Payonline_OrderNo; }
            set { _Payonline_OrderNo = value; }
        }

        /// <summary>
        /// Copies all twenty-one values through the getters. The clone keeps the same RID,
        /// ProductService_ID and Consume_ID, and a null Remark in the source becomes "" in the
        /// copy.
        /// </summary>
        public ProductServiceRenewLogInfo Clone() {
            ProductServiceRenewLogInfo clone = new ProductServiceRenewLogInfo();
            clone.RID = this.RID;
            clone.ProductService_ID = this.ProductService_ID;
            clone.Consume_ID = this.Consume_ID;
            clone.Renew_Amount = this.Renew_Amount;
            clone.PayType_Code = this.PayType_Code;
            clone.PayType_Name = this.PayType_Name;
            clone.Salesman_Code = this.Salesman_Code;
            clone.Salesman_Name = this.Salesman_Name;
            clone.Old_Service_EndDate = this.Old_Service_EndDate;
            clone.Service_BeginDate = this.Service_BeginDate;
            clone.Service_EndDate = this.Service_EndDate;
            clone.Renew_Number = this.Renew_Number;
            clone.Renew_Unit = this.Renew_Unit;
            clone.Renew_Date = this.Renew_Date;
            clone.Operator_Code = this.Operator_Code;
            clone.Operator_Name = this.Operator_Name;
            clone.Shop_Code = this.Shop_Code;
            clone.Shop_Name = this.Shop_Name;
            clone.Remark = this.Remark;
            clone.Status = this.Status;
            clone.Payonline_OrderNo = this.Payonline_OrderNo;

            return clone;
        }
    }
}
