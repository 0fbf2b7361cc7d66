/*
 * Holds one credit-sale debt: the shop, the customer and mobile number, the consumption document
 * number, date, operator and amount, and whether and by whom it was repaid. Strings read back as
 * string.Empty when null, DateTime fields as DateTime.MinValue and the amount as 0 until set.
 * Clone copies every property into a new object. Nothing in the class ties the repayment fields to
 * Is_Repaied, so a consistent state must be kept by the code that sets them.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Customer
{
    /// <summary>
    /// 客户赊销欠款表
    /// </summary>
    [Serializable]
    public class CustomerDebtInfo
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
        private string _Shop_Code;
        public string Shop_Code
        {
            get { if (_Shop_Code == null) return string.Empty; return _Shop_Code; }
            set { _Shop_Code = value; }
        }
        private string _Shop_Name;
        public string Shop_Name
        {
            get { if (_Shop_Name == null) return string.Empty; return _Shop_Name; }
            set { _Shop_Name = value; }
        }
        /// <summary>
        /// 客户姓名
        /// </summary>
        private string _Customer_Name;
        public string Customer_Name
        {
            get { if (_Customer_Name == null) return string.Empty; return _Customer_Name; }
            set { _Customer_Name = value; }
        }
        /// <summary>
        /// 客户手机
        /// </summary>
        private string _MobileNo;
        /// <summary>
        /// Stored as text exactly as given; no format or length check is made on the number.
        /// </summary>
        public string MobileNo
        {
            get { if (_MobileNo == null) return string.Empty; return _MobileNo; }
            set { _MobileNo = value; }
        }
        /// <summary>
        /// 消费业务单号
        /// </summary>
        private string _Consume_BizNo;
        public string Consume_BizNo
        {
            get { if (_Consume_BizNo == null) return string.Empty; return _Consume_BizNo; }
            set { _Consume_BizNo = value; }
        }
        /// <summary>
        /// 消费日期
        /// </summary>
        private DateTime _Consume_Date;
        /// <summary>
        /// Unset, this reads as DateTime.MinValue; no check is made that it comes before
        /// Repay_Date.
        /// </summary>
        public DateTime Consume_Date
        {
            get { return _Consume_Date; }
            set { _Consume_Date = value; }
        }
        /// <summary>
        /// 消费人编码
        /// </summary>
        private string _Consume_Operator_Code;
        public string Consume_Operator_Code
        {
            get { if (_Consume_Operator_Code == null) return string.Empty; return _Consume_Operator_Code; }
            set { _Consume_Operator_Code = value; }
        }
        /// <summary>
        /// 消费人姓名
        /// </summary>
        private string _Consume_Operator_Name;
        public string Consume_Operator_Name
        {
            get { if (_Consume_Operator_Name == null) return string.Empty; return _Consume_Operator_Name; }
            set { _Consume_Operator_Name = value; }
        }
        /// <summary>
        /// 消费金额
        /// </summary>
        private decimal _Consume_Amount;
        /// <summary>
        /// A decimal keeps exact base-10 amounts, so 0.1 + 0.2 gives exactly 0.3; no sign or range
        /// check is made, so negative amounts are accepted.
        /// </summary>
        public decimal Consume_Amount
        {
            get { return _Consume_Amount; }
            set { _Consume_Amount = value; }
        }
        /// <summary>
        /// 是否已还款
        /// </summary>
        private string _Is_Repaied;
        /// <summary>
        /// A string flag rather than a bool; the values it may hold are not checked here.
        /// </summary>
        public string Is_Repaied
        {
            get { if (_Is_Repaied == null) return string.Empty; return _Is_Repaied; }
            set { _Is_Repaied = value; }
        }
        /// <summary>
        /// 还款人编码
        /// </summary>
        private string _Repay_Operator_Code;
        public string Repay_Operator_Code
        {
            get { if (_Repay_Operator_Code == null) return string.Empty; return _Repay_Operator_Code; }
            set { _Repay_Operator_Code = value; }
        }
        /// <summary>
        /// 还款人姓名
        /// </summary>
        private string _Repay_Operator_Name;
        public string Repay_Operator_Name
        {
            get { if (_Repay_Operator_Name == null) return string.Empty; return _Repay_Operator_Name; }
            set { _Repay_Operator_Name = value; }
        }
        /// <summary>
        /// 还款日期
        /// </summary>
        private DateTime _Repay_Date;
        /// <summary>
        /// For an unpaid debt this stays DateTime.MinValue unless other code assigns it, so callers
        /// looking for a repayment date must compare against that default, as a DateTime cannot be
        /// null.
        /// </summary>
        public DateTime Repay_Date
        {
            get { return _Repay_Date; }
            set { _Repay_Date = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        public string Remark
        {
            get { if (_Remark == null) return string.Empty; return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// Every copied member is a value type or an immutable string, so the copy can be edited,
        /// for example marked repaid, without altering the source; null strings arrive as empty
        /// strings.
        /// </summary>
        public CustomerDebtInfo Clone()
        {
            CustomerDebtInfo cloneObj = new CustomerDebtInfo();
            cloneObj.RID = this.RID;
            cloneObj.Shop_Code = this.Shop_Code;
            cloneObj.Shop_Name = this.Shop_Name;
            cloneObj.Customer_Name = this.Customer_Name;
            cloneObj.MobileNo = this.MobileNo;
            cloneObj.Consume_BizNo = this.Consume_BizNo;
            cloneObj.Consume_Date = this.Consume_Date;
            cloneObj.Consume_Operator_Code = this.Consume_Operator_Code;
            cloneObj.Consume_Operator_Name = this.Consume_Operator_Name;
            cloneObj.Consume_Amount = this.Consume_Amount;
            cloneObj.Is_Repaied = this.Is_Repaied;
            cloneObj.Repay_Operator_Code = this.Repay_Operator_Code;
            cloneObj.Repay_Operator_Name = this.Repay_Operator_Name;
            cloneObj.Repay_Date = this.Repay_Date;
            cloneObj.Remark = this.Remark;
            return cloneObj;
        }
    }
}
