/*
 * Records one customer debt at a shop. It holds the customer's name and mobile number; the
 * consumption's business number, time, operator and amount; whether it has been repaid; the
 * repaying operator and time; and a remark. String properties read string.Empty when their fields
 * are null, and Clone copies every property into a new object. Nothing here updates Is_Repaied
 * together with the repay fields, so keeping them consistent is up to the code that sets them.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.Customer
{
    /// <summary>
    /// 客户欠账
    /// </summary>
    [Serializable]
    public class CustomerDebtInfo
    {
        private int _RID;
        private string _Shop_Code;
        private string _Shop_Name;
        private string _Customer_Name;
        private string _MobileNo;
        private string _Consume_BizNo;
        /// <summary>
        /// _Consume_Date is DateTime.MinValue until a time is set.
        /// </summary>
        private DateTime _Consume_Date;
        private string _Consume_Operator_Code;
        private string _Consume_Operator_Name;
        /// <summary>
        /// _Consume_Amount is a decimal with no sign or range check, so a zero or negative amount
        /// is stored as given.
        /// </summary>
        private decimal _Consume_Amount;
        /// <summary>
        /// _Is_Repaied holds the repaid flag as free text. This class defines no values for it, and
        /// an unset flag reads as "".
        /// </summary>
        private string _Is_Repaied;
        private string _Repay_Operator_Code;
        private string _Repay_Operator_Name;
        /// <summary>
        /// _Repay_Date is a non-nullable DateTime, so a debt that has not been repaid still reports
        /// a date (DateTime.MinValue by default) rather than none. Check Is_Repaied before relying
        /// on it.
        /// </summary>
        private DateTime _Repay_Date;
        private string _Remark;

        /// <summary>
        /// 编号
        /// </summary>
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }

        /// <summary>
        /// 店铺代码
        /// </summary>
        public string Shop_Code
        {
            get
            {
                if (_Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Shop_Code;
                }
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
                else
                {
                    return _Shop_Name;
                }
            }
            set { _Shop_Name = value; }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string Customer_Name
        {
            get
            {
                if (_Customer_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Customer_Name;
                }
            }
            set { _Customer_Name = value; }
        }

        /// <summary>
        /// 客户手机号
        /// </summary>
        public string MobileNo
        {
            get
            {
                // MobileNo is kept as a string, so leading zeros and separators are preserved
                // exactly as set, and no format is checked.
                if (_MobileNo == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _MobileNo;
                }
            }
            set { _MobileNo = value; }
        }

        /// <summary>
        /// 消费业务编号
        /// </summary>
        public string Consume_BizNo
        {
            get
            {
                // Consume_BizNo is a free string, and nothing here checks that it matches an
                // existing consumption.
                if (_Consume_BizNo == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Consume_BizNo;
                }
            }
            set { _Consume_BizNo = value; }
        }

        /// <summary>
        /// 消费时间
        /// </summary>
        public DateTime Consume_Date
        {
            get { return _Consume_Date; }
            set { _Consume_Date = value; }
        }

        /// <summary>
        /// 消费操作人工号
        /// </summary>
        public string Consume_Operator_Code
        {
            get
            {
                if (_Consume_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Consume_Operator_Code;
                }
            }
            set { _Consume_Operator_Code = value; }
        }

        /// <summary>
        /// 消费操作人姓名
        /// </summary>
        public string Consume_Operator_Name
        {
            get
            {
                if (_Consume_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Consume_Operator_Name;
                }
            }
            set { _Consume_Operator_Name = value; }
        }

        /// <summary>
        /// 消费金额
        /// </summary>
        public decimal Consume_Amount
        {
            get { return _Consume_Amount; }
            set { _Consume_Amount = value; }
        }

        /// <summary>
        /// 是否已还账
        /// </summary>
        public string Is_Repaied
        {
            get
            {
                // Returns string.Empty without writing it back, so the field itself stays null.
                // The other string getters work the same way.
                if (_Is_Repaied == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Is_Repaied;
                }
            }
            set { _Is_Repaied = value; }
        }

        /// <summary>
        /// 还账操作人工号
        /// </summary>
        public string Repay_Operator_Code
        {
            get
            {
                if (_Repay_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Repay_Operator_Code;
                }
            }
            set { _Repay_Operator_Code = value; }
        }

        /// <summary>
        /// 还账操作人姓名
        /// </summary>
        public string Repay_Operator_Name
        {
            get
            {
                if (_Repay_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Repay_Operator_Name;
                }
            }
            set { _Repay_Operator_Name = value; }
        }

        /// <summary>
        /// 还账时间
        /// </summary>
        public DateTime Repay_Date
        {
            get { return _Repay_Date; }
            set { _Repay_Date = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                if (_Remark == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _Remark;
                }
            }
            set { _Remark = value; }
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public CustomerDebtInfo Clone()
        {
            // Values are copied through the getters, so null strings in the source become "" in
            // the copy. For example, a debt with no remark set gives a clone whose Remark field is
            // string.Empty. Every value is a string or a value type, so the clone is independent.
            return new CustomerDebtInfo()
            {
                RID = this.RID,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name,
                Customer_Name = this.Customer_Name,
                MobileNo = this.MobileNo,
                Consume_BizNo = this.Consume_BizNo,
                Consume_Date = this.Consume_Date,
                Consume_Operator_Code = this.Consume_Operator_Code,
                Consume_Operator_Name = this.Consume_Operator_Name,
                Consume_Amount = this.Consume_Amount,
                Is_Repaied = this.Is_Repaied,
                Repay_Operator_Code = this.Repay_Operator_Code,
                Repay_Operator_Name = this.Repay_Operator_Name,
                Repay_Date = this.Repay_Date,
                Remark = this.Remark,
            };
        }

    }
}
