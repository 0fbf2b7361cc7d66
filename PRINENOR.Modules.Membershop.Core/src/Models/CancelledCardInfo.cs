/*
 * Holds one record of a voided card: the card number, when the void happened, and the code and
 * name of the operator and the shop involved. Each string property reads back as string.Empty
 * while its backing field is null, and Clone builds a new instance by copying every property.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    /// <summary>
    /// 已作废的次卡
    /// </summary>
    [Serializable]
    public class CancelledCardInfo
    {
        string _CardNo;

        /// <summary>
        /// Left unset, this holds default(DateTime), which is DateTime.MinValue, because no
        /// constructor assigns it.
        /// </summary>
        DateTime _Operate_Date;

        string _Operator_Code;

        string _Operator_Name;

        string _Shop_Code;

        string _Shop_Name;

        /// <summary>
        /// The getter turns a null field into string.Empty, but the setter stores null as given.
        /// Readers therefore get "" even after CardNo = null.
        /// </summary>
        public string CardNo
        {
            get
            {
                if (this._CardNo == null)
                {
                    return string.Empty;
                }
                return this._CardNo;
            }
            set
            {
                this._CardNo = value;
            }
        }
        public DateTime Operate_Date
        {
            get
            {
                return this._Operate_Date;
            }
            set
            {
                this._Operate_Date = value;
            }
        }
        public string Operator_Code
        {
            get
            {
                if (this._Operator_Code == null)
                {
                    return string.Empty;
                }
                return this._Operator_Code;
            }
            set
            {
                this._Operator_Code = value;
            }
        }
        public string Operator_Name
        {
            get
            {
                if (this._Operator_Name == null)
                {
                    return string.Empty;
                }
                return this._Operator_Name;
            }
            set
            {
                this._Operator_Name = value;
            }
        }
        public string Shop_Code
        {
            get
            {
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                return this._Shop_Code;
            }
            set
            {
                this._Shop_Code = value;
            }
        }
        public string Shop_Name
        {
            get
            {
                if (this._Shop_Name == null)
                {
                    return string.Empty;
                }
                return this._Shop_Name;
            }
            set
            {
                this._Shop_Name = value;
            }
        }


        /// <summary>
        /// The copy is taken through the getters, so a field that was null arrives in the copy as
        /// string.Empty. For example, a fresh instance with only CardNo set clones with Shop_Name
        /// holding "" rather than null. Every member is a DateTime or an immutable string, so the
        /// original and the copy cannot affect each other afterwards.
        /// </summary>
        public CancelledCardInfo Clone()
        {
            return new CancelledCardInfo
            {
                CardNo = this.CardNo,
                Operate_Date = this.Operate_Date,
                Operator_Code = this.Operator_Code,
                Operator_Name = this.Operator_Name,
                Shop_Code = this.Shop_Code,
                Shop_Name = this.Shop_Name
            };
        }
    }
}
