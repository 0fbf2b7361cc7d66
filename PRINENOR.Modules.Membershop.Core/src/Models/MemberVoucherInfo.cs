/*
 * Holds one member voucher record as a plain data object: an integer row id, string identifiers,
 * codes, names and flags, a decimal face value, and two timestamps for when the voucher was handed
 * out and when it was used. Every string property turns a null backing field into string.Empty on
 * read but stores whatever it is given, so callers can compare or concatenate without null checks.
 * Clone builds an independent copy through those same getters, which means any null string field
 * comes out as an empty string in the copy rather than null.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    /// <summary>
    /// Field-based serializers that honour this attribute write the private backing fields
    /// directly, so a field that was never set travels as null even though its property reads as
    /// string.Empty.
    /// </summary>
    [Serializable]
    public  class MemberVoucherInfo
    {
        /// <summary>
        /// 表自增长字段 RID 对应实体属性
        /// </summary>
        private int _RID;
        
        /// <summary>
        /// 表MemberVoucher字段MemberID 对应实体属性
        /// </summary>
        private string _MemberID;
        
        /// <summary>
        /// 表MemberVoucher字段VoucherNo 对应实体属性
        /// </summary>
        private string _VoucherNo;
        
        /// <summary>
        /// 表MemberVoucher字段Voucher_Code 对应实体属性
        /// </summary>
        private string _Voucher_Code;
        
        /// <summary>
        /// 表MemberVoucher字段Face_Value 对应实体属性
        /// </summary>
        private decimal _Face_Value;
        
        /// <summary>
        /// 表MemberVoucher字段Operator_Code 对应实体属性
        /// </summary>
        private string _Operator_Code;

        /// <summary>
        /// 表MemberVoucher字段Operator_Name 对应实体属性
        /// </summary>
        private string _Operator_Name;

        /// <summary>
        /// 表MemberVoucher字段Distribute_Date 对应实体属性
        /// </summary>
        private DateTime _Distribute_Date;

        /// <summary>
        /// 表MemberVoucher字段Distribute_Shop_Code 对应实体属性
        /// </summary>
        private string _Distribute_Shop_Code;

        /// <summary>
        /// 表MemberVoucher字段Distribute_Shop_Name 对应实体属性
        /// </summary>
        private string _Distribute_Shop_Name;

        /// <summary>
        /// 表MemberVoucher字段Using_Flag 对应实体属性
        /// </summary>
        private string _Using_Flag;
        
        /// <summary>
        /// 表MemberVoucher字段Used_Date 对应实体属性
        /// </summary>
        private DateTime _Used_Date;

        /// <summary>
        /// 表MemberVoucher字段Used_Shop_Code 对应实体属性
        /// </summary>
        private string _Used_Shop_Code;

        /// <summary>
        /// 表MemberVoucher字段Used_Shop_Name 对应实体属性
        /// </summary>
        private string _Used_Shop_Name;

        /// <summary>
        /// 表MemberVoucher字段Status 对应实体属性
        /// </summary>
        private string _Status;

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo实体操作
        /// </summary>
        public MemberVoucherInfo()
        {
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的RID
        /// </summary>
        public int RID
        {
            // Returns the stored integer unchanged; an object that was never given an id reads 0,
            // the default for int.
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
        /// 表MemberVoucher对应MemberVoucherInfo的MemberID
        /// </summary>
        public string MemberID
        {
            // Reading gives string.Empty instead of null, so MemberID.Length or a comparison works
            // on a fresh object; a value made of whitespace comes back unchanged, as no trimming
            // is done.
            get
            {
                if (_MemberID == null)
                {
                    return string.Empty;
                }
                return _MemberID;
            }
            // The setter accepts null and stores it; only the getter substitutes the empty string,
            // so assigning null and reading it back gives string.Empty rather than the value
            // written.
            set
            {
               _MemberID = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的VoucherNo
        /// </summary>
        public string VoucherNo
        {
            // Follows the same null-to-empty rule as MemberID, so an unset voucher number and one
            // explicitly set to "" cannot be told apart through this property.
            get
            {
                if (_VoucherNo == null)
                {
                    return string.Empty;
                }
                return _VoucherNo;
            }
            set
            {
               _VoucherNo = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Voucher_Code
        /// </summary>
        public string Voucher_Code
        {
            get
            {
                if (_Voucher_Code == null)
                {
                    return string.Empty;
                }
                return _Voucher_Code;
            }
            set
            {
               _Voucher_Code = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Face_Value
        /// </summary>
        public decimal Face_Value
        {
            // Decimal keeps the amount exact in base ten, so a value such as 10.50 is held without
            // binary rounding and keeps its two decimal places; no range check is made, so zero or
            // negative amounts are stored as given.
            get
            {
                return _Face_Value;
            }
            set
            {
                _Face_Value = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Operator_Code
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
            set
            {
               _Operator_Code = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Operator_Name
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
            set
            {
               _Operator_Name = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Distribute_Date
        /// </summary>
        public DateTime Distribute_Date
        {
            // DateTime cannot be null, unlike the strings, so an unassigned date reads as
            // DateTime.MinValue; detecting a missing date means comparing against that value.
            get
            {
                return _Distribute_Date;
            }
            set
            {
                _Distribute_Date = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Distribute_Shop_Code
        /// </summary>
        public string Distribute_Shop_Code
        {
            get
            {
                if (_Distribute_Shop_Code == null)
                {
                    return string.Empty;
                }
                return _Distribute_Shop_Code;
            }
            set
            {
               _Distribute_Shop_Code = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Distribute_Shop_Name
        /// </summary>
        public string Distribute_Shop_Name
        {
            get
            {
                if (_Distribute_Shop_Name == null)
                {
                    return string.Empty;
                }
                return _Distribute_Shop_Name;
            }
            set
            {
               _Distribute_Shop_Name = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Using_Flag
        /// </summary>
        public string Using_Flag
        {
            // The flag is kept as a string, not a bool, and no values are checked here, so
            // whatever text is stored comes back unchanged, with null read as string.Empty.
            get
            {
                if (_Using_Flag == null)
                {
                    return string.Empty;
                }
                return _Using_Flag;
            }
            set
            {
               _Using_Flag = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Used_Date
        /// </summary>
        public DateTime Used_Date
        {
            // Also defaults to DateTime.MinValue when unset; no link to Using_Flag is enforced
            // here, so the two are set independently of each other.
            get
            {
                return _Used_Date;
            }
            set
            {
                _Used_Date = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Used_Shop_Code
        /// </summary>
        public string Used_Shop_Code
        {
            get
            {
                if (_Used_Shop_Code == null)
                {
                    return string.Empty;
                }
                return _Used_Shop_Code;
            }
            set
            {
               _Used_Shop_Code = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Used_Shop_Name
        /// </summary>
        public string Used_Shop_Name
        {
            get
            {
                if (_Used_Shop_Name == null)
                {
                    return string.Empty;
                }
                return _Used_Shop_Name;
            }
            set
            {
               _Used_Shop_Name = value;
            }
        }

        /// <summary>
        /// 表MemberVoucher对应MemberVoucherInfo的Status
        /// </summary>
        public string Status
        {
            // Status is free text with no allowed set of values checked here; null reads as
            // string.Empty.
            get
            {
                if (_Status == null)
                {
                    return string.Empty;
                }
                return _Status;
            }
            set
            {
               _Status = value;
            }
        }

        /// <summary>
        /// 克隆表MemberVoucher的实体MemberVoucherInfo对象
        /// </summary>
        public MemberVoucherInfo Clone()
        {
            // Copies all fifteen properties through their getters into a new instance. Every
            // member is an int, decimal, DateTime or string, so the copy shares no mutable state:
            // changing Face_Value or MemberID on the clone leaves the source untouched. Trace: a
            // source with _MemberID null and Face_Value 5 gives a clone whose _MemberID is "" and
            // whose Face_Value is 5, so serializing both would show that difference.
            return new MemberVoucherInfo {RID = RID, MemberID = MemberID, VoucherNo = VoucherNo, Voucher_Code = Voucher_Code, Face_Value = Face_Value, Operator_Code = Operator_Code, Operator_Name = Operator_Name, Distribute_Date = Distribute_Date, Distribute_Shop_Code = Distribute_Shop_Code, Distribute_Shop_Name = Distribute_Shop_Name, Using_Flag = Using_Flag, Used_Date = Used_Date, Used_Shop_Code = Used_Shop_Code, Used_Shop_Name = Used_Shop_Name, Status = Status};
        }
    }
}
