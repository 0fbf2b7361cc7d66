/*
 * Holds one balance-change entry for a member: the amount of this operation, the balance before
 * and after it, who made it, at which shop, and a remark. The class only carries data; nothing
 * here computes or checks the amounts, so callers fill in all three. String properties never
 * return null, and Clone copies every field into a new instance through the properties.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]

    public class MemberAccountBookInfo
    {
        #region Attributes Fields

        /// <summary>
        /// Holds 0 on a new instance. Clone copies it, so a clone carries the same RID as its
        /// source.
        /// </summary>
        private int _RID;

        private string _MemberID;

        /// <summary>
        /// Nothing ties these three together: with a Pre_Amount of 100 and a This_Amount of 50,
        /// After_Amount is 150 only if the caller stores 150.
        /// </summary>
        private decimal _This_Amount;

        private decimal _Pre_Amount;

        private decimal _After_Amount;

        private DateTime _Operate_Date;

        private string _Operator_Code;

        private string _Operator_Name;

        private string _Shop_Code;

        private string _Shop_Name;

        private string _Remark;

        #endregion

        /// <summary>
        /// Because the getters are read, any null string in the source arrives in the copy as
        /// string.Empty. The remaining fields are decimals, an int and a DateTime, copied by value.
        /// </summary>
        public MemberAccountBookInfo Clone()
        {
            MemberAccountBookInfo to = new MemberAccountBookInfo();
            to.RID = RID;
            to.MemberID = MemberID;
            to.This_Amount = This_Amount;
            to.Pre_Amount = Pre_Amount;
            to.After_Amount = After_Amount;
            to.Operate_Date = Operate_Date;
            to.Operator_Code = Operator_Code;
            to.Operator_Name = Operator_Name;
            to.Shop_Code = Shop_Code;
            to.Shop_Name = Shop_Name;
            to.Remark = Remark;
            return to;
        }

        #region Properties

        /// <summary>
        /// 自增唯一索引列(RID)
        /// </summary>
        public int RID
        {
            get
            {
                return _RID;
            }
            set { _RID = value; }
        }

        /// <summary>
        /// 会员ID(MemberID)
        /// </summary>
        public string MemberID
        {
            get
            {
                // A null field, whether never set or set to null, reads back as string.Empty; the
                // same rule holds for every string property of this class.
                if (_MemberID == null)
                {
                    return string.Empty;
                }
                return _MemberID;
            }
            set { _MemberID = value; }
        }

        /// <summary>
        /// 本次充值金额
        /// </summary>
        public decimal This_Amount
        {
            get
            {
                return _This_Amount;
            }
            set { _This_Amount = value; }
        }

        /// <summary>
        /// 充值前转账金额
        /// </summary>
        public decimal Pre_Amount
        {
            get
            {
                return _Pre_Amount;
            }
            set { _Pre_Amount = value; }
        }

        /// <summary>
        /// 充值后转账金额
        /// </summary>
        public decimal After_Amount
        {
            get
            {
                return _After_Amount;
            }
            set { _After_Amount = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Operate_Date
        {
            // Returns DateTime.MinValue until set, as nothing in the class assigns it.
            get
            {
                return _Operate_Date;
            }
            set { _Operate_Date = value; }
        }

        /// <summary>
        /// 操作员登录账号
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
        /// 操作员姓名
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

        /// <summary>
        /// 商场登录账号
        /// </summary>
        public string Shop_Code
        {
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
        /// 商场名称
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
                return _Remark;
            }
            // Stores null as given. The getter does the substitution, not the setter, so the field
            // itself can still be null when serialized.
            set { _Remark = value; }
        }
        #endregion
    }
}
