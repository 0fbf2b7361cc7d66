/*
 * Describes one card as held by a member: the definition's ID, type, name, price, service count
 * and validity dates, plus the count still remaining, when the member got it, the member's shop
 * and a status. The values are plain stored state with no checks. String properties other than
 * PointCard_ID turn a null field into string.Empty on read. Clone makes an instance that shares no
 * mutable state, so the copy can be edited without touching the original.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models
{
    /// <summary>
    /// 会员所属的次卡信息
    /// </summary>
    [Serializable]
    public class MemberPointCardInfo
    {
        int _RID;
        /// <summary>
        /// Defaults to 0 until set. This class does not relate it to RID or to any other value.
        /// </summary>
        int _PointCardCharge_ID;

        string _MemberID;

        string _PointCard_ID;

        string _PointCard_Type;

        string _PointCard_Name;

        decimal _PointCard_Price;

        /// <summary>
        /// Stored apart from _PointCard_RemainingCount, and no code in this class keeps the two in
        /// step. Changing one never changes the other.
        /// </summary>
        int _PointCard_SrvCount;

        /// <summary>
        /// Both dates default to DateTime.MinValue when unset. Nothing here requires the begin date
        /// to come before the end date.
        /// </summary>
        DateTime _PointCard_Begin_Date;

        DateTime _PointCard_End_Date;

        string _PointCard_Term;

        int _PointCard_RemainingCount;

        DateTime _Got_Date;

        string _Member_Shop_Code;

        string _Status;

        public int RID
        {
            get
            {
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }

           public int PointCardCharge_ID
        {
            get
            {
                return this._PointCardCharge_ID;
            }
            set
            {
                this._PointCardCharge_ID = value;
            }
        }

        public string MemberID
        {
            get
            {
                if (this._MemberID == null)
                {
                    return string.Empty;
                }
                return this._MemberID;
            }
            set
            {
                this._MemberID = value;
            }
        }
        /// <summary>
        /// Unlike the other string properties, this getter returns the field as stored. It can
        /// yield null, and Clone carries that null through unchanged.
        /// </summary>
        public string PointCard_ID
        {
            get
            {
                return this._PointCard_ID;
            }
            set
            {
                this._PointCard_ID = value;
            }
        }
        public string PointCard_Type
        {
            get
            {
                if (this._PointCard_Type == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Type;
            }
            set
            {
                this._PointCard_Type = value;
            }
        }
        public string PointCard_Name
        {
            get
            {
                if (this._PointCard_Name == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Name;
            }
            set
            {
                this._PointCard_Name = value;
            }
        }
        public decimal PointCard_Price
        {
            get
            {
                return this._PointCard_Price;
            }
            set
            {
                this._PointCard_Price = value;
            }
        }
        public int PointCard_SrvCount
        {
            get
            {
                return this._PointCard_SrvCount;
            }
            set
            {
                this._PointCard_SrvCount = value;
            }
        }
        public DateTime PointCard_Begin_Date
        {
            get
            {
                return this._PointCard_Begin_Date;
            }
            set
            {
                this._PointCard_Begin_Date = value;
            }
        }
        public DateTime PointCard_End_Date
        {
            get
            {
                return this._PointCard_End_Date;
            }
            set
            {
                this._PointCard_End_Date = value;
            }
        }
        public string PointCard_Term
        {
            get
            {
                if (this._PointCard_Term == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Term;
            }
            set
            {
                this._PointCard_Term = value;
            }
        }
        /// <summary>
        /// Accepts any int, including a negative value or a value above PointCard_SrvCount.
        /// </summary>
        public int PointCard_RemainingCount
        {
            get
            {
                return this._PointCard_RemainingCount;
            }
            set
            {
                this._PointCard_RemainingCount = value;
            }
        }
        public DateTime Got_Date
        {
            get
            {
                return this._Got_Date;
            }
            set
            {
                this._Got_Date = value;
            }
        }
        public string Member_Shop_Code
        {
            get
            {
                if (this._Member_Shop_Code == null)
                {
                    return string.Empty;
                }
                return this._Member_Shop_Code;
            }
            set
            {
                this._Member_Shop_Code = value;
            }
        }
        /// <summary>
        /// Stored as free text; this class defines no set of allowed values.
        /// </summary>
        public string Status
        {
            get
            {
                if (this._Status == null)
                {
                    return string.Empty;
                }
                return this._Status;
            }
            set
            {
                this._Status = value;
            }
        }

        /// <summary>
        /// Each property is read through its getter, so null strings other than PointCard_ID arrive
        /// in the copy as string.Empty. For instance, cloning an instance whose Status was never
        /// set gives a copy whose _Status is "" rather than null. Every member is a value type or
        /// an immutable string, so no state is shared between the two objects afterwards.
        /// </summary>
        public MemberPointCardInfo Clone()
        {
            var cloneOBj= new MemberPointCardInfo
            {
                RID = this.RID,
                PointCardCharge_ID=this.PointCardCharge_ID,
                MemberID = this.MemberID,
                PointCard_ID = this.PointCard_ID,
                PointCard_Type = this.PointCard_Type,
                PointCard_Name = this.PointCard_Name,
                PointCard_Price = this.PointCard_Price,
                PointCard_SrvCount = this.PointCard_SrvCount,
                PointCard_Begin_Date = this.PointCard_Begin_Date,
                PointCard_End_Date = this.PointCard_End_Date,
                PointCard_Term = this.PointCard_Term,
                PointCard_RemainingCount = this.PointCard_RemainingCount,
                Got_Date = this.Got_Date,
                Member_Shop_Code = this.Member_Shop_Code,
                Status = this.Status
            };
            return cloneOBj;
        }
    }
}
