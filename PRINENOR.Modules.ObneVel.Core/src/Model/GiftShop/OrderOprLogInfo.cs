/*
 * Records one operation performed on an order: which order, the kind of operator with their code
 * and name, a description, the IP address it came from and when it happened. String getters never
 * return null, and Clone copies all eight properties; OrderInfo.Clone calls it for each entry in
 * OprLogs.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.GiftShop
{
    /// <summary>
    /// 订单操作日志
    /// </summary>
    [Serializable]
    public class OrderOprLogInfo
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
        /// 订单头ID
        /// </summary>
        private int _Order_ID;
        /// <summary>
        /// Refers to the parent order's RID by value and reads 0 until set.
        /// </summary>
        public int Order_ID
        {
            get { return _Order_ID; }
            set { _Order_ID = value; }
        }
        /// <summary>
        /// 操作人类型
        /// </summary>
        private string _Operator_Type;
        public string Operator_Type
        {
            get { if (_Operator_Type == null) return string.Empty; return _Operator_Type; }
            set { _Operator_Type = value; }
        }
        /// <summary>
        /// 操作人编码
        /// </summary>
        private string _Operator_Code;
        public string Operator_Code
        {
            get { if (_Operator_Code == null) return string.Empty; return _Operator_Code; }
            set { _Operator_Code = value; }
        }
        /// <summary>
        /// 操作人姓名
        /// </summary>
        private string _Operator_Name;
        public string Operator_Name
        {
            get { if (_Operator_Name == null) return string.Empty; return _Operator_Name; }
            set { _Operator_Name = value; }
        }
        /// <summary>
        /// 操作描述
        /// </summary>
        private string _Opr_Desc;
        public string Opr_Desc
        {
            get { if (_Opr_Desc == null) return string.Empty; return _Opr_Desc; }
            set { _Opr_Desc = value; }
        }
        /// <summary>
        /// 操作人IP
        /// </summary>
        private string _Opr_IP;
        /// <summary>
        /// The address is kept as free text with no parsing, so IPv4 and IPv6 forms are stored
        /// alike.
        /// </summary>
        public string Opr_IP
        {
            get { if (_Opr_IP == null) return string.Empty; return _Opr_IP; }
            set { _Opr_IP = value; }
        }
        /// <summary>
        /// 操作时间
        /// </summary>
        private DateTime _Opr_Date;
        /// <summary>
        /// Unset, this reads as DateTime.MinValue. This class does not sort entries, so their order
        /// in OrderInfo.OprLogs is the order in which they were added.
        /// </summary>
        public DateTime Opr_Date
        {
            get { return _Opr_Date; }
            set { _Opr_Date = value; }
        }

        /// <summary>
        /// The copy shares nothing mutable with the source; null strings on the source come back as
        /// empty strings.
        /// </summary>
        public OrderOprLogInfo Clone()
        {
            OrderOprLogInfo cloneObj = new OrderOprLogInfo();
            cloneObj.RID = this.RID;
            cloneObj.Order_ID = this.Order_ID;
            cloneObj.Operator_Type = this.Operator_Type;
            cloneObj.Operator_Code = this.Operator_Code;
            cloneObj.Operator_Name = this.Operator_Name;
            cloneObj.Opr_Desc = this.Opr_Desc;
            cloneObj.Opr_IP = this.Opr_IP;
            cloneObj.Opr_Date = this.Opr_Date;
            return cloneObj;
        }
    }
}
