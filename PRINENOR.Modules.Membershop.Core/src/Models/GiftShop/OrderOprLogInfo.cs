/*
 * Records one operation on an order: the order's number, the operator's type, code and name, a
 * text description, the operator's IP and the operation time. String properties read string.Empty
 * when their fields are null. OrderInfo keeps instances of this class in its OprLogs list, and
 * unlike OrderItemInfo it has no Clone method.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.GiftShop
{
    /// <summary>
    /// 订单操作日志
    /// </summary>
    [Serializable]
    public class OrderOprLogInfo
    {
        private int _RID;
        /// <summary>
        /// _Order_ID is a plain int. Nothing here ties it to the OrderInfo whose OprLogs list holds
        /// this entry, so the caller has to set the two consistently.
        /// </summary>
        private int _Order_ID;
        private string _Operator_Type;
        private string _Operator_Code;
        private string _Operator_Name;
        /// <summary>
        /// _Opr_Desc is a single free-text string. Any before-and-after data the summary mentions
        /// must be packed into it, since this class has no separate fields for it.
        /// </summary>
        private string _Opr_Desc;
        /// <summary>
        /// _Opr_IP is kept as text, with no check of the address format.
        /// </summary>
        private string _Opr_IP;
        /// <summary>
        /// _Opr_Date is a non-nullable DateTime and reads DateTime.MinValue if no time was set.
        /// </summary>
        private DateTime _Opr_Date;

        /// <summary>
        /// 编号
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
        /// 订单编号
        /// </summary>
        public int Order_ID
        {
            get
            {
                return _Order_ID;
            }
            set
            {
                _Order_ID = value;
            }
        }

        /// <summary>
        /// 操作人类型
        /// </summary>
        public string Operator_Type
        {
            get
            {
                // Null maps to string.Empty but is not stored. The other string getters repeat
                // this.
                if (_Operator_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Type;
                }
            }
            set
            {
                _Operator_Type = value;
            }
        }

        /// <summary>
        /// 操作人工号
        /// </summary>
        public string Operator_Code
        {
            get
            {
                if (_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Code;
                }
            }
            set
            {
                _Operator_Code = value;
            }
        }

        /// <summary>
        /// 操作人姓名
        /// </summary>
        public string Operator_Name
        {
            get
            {
                if (_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Operator_Name;
                }
            }
            set
            {
                _Operator_Name = value;
            }
        }

        /// <summary>
        /// 操作描述信息，如果包含有操作类型，被操作单据的类型，以及修改前后的数据等
        /// </summary>
        public string Opr_Desc
        {
            get
            {
                if (_Opr_Desc == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Opr_Desc;
                }
            }
            set
            {
                _Opr_Desc = value;
            }
        }

        /// <summary>
        /// 操作人登录的IP
        /// </summary>
        public string Opr_IP
        {
            get
            {
                if (_Opr_IP == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Opr_IP;
                }
            }
            set
            {
                _Opr_IP = value;
            }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Opr_Date
        {
            get
            {
                return _Opr_Date;
            }
            set
            {
                _Opr_Date = value;
            }
        }
    }
}
