/*
 * Defines a card: its ID, type, name, price and number of services, and a validity term given as a
 * number plus a unit string. It also holds an enable rule, a remark, creation details, the shop, a
 * status and the list of items bound to the card. The constructor gives each new instance a
 * non-null item list. Clone copies every scalar property and builds a new list that holds the same
 * item objects. Changes to the copy's scalar fields, or to which items its list contains, leave
 * the original untouched, but editing an item through either list is seen by both.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Membershop.Core.Models.PointCard
{
    /// <summary>
    /// 次卡档案
    /// </summary>
    [Serializable]
    public class PointCardInfo
    {
        /// <summary>
        /// ChargeItems is still null when the constructor body runs, so the test succeeds on every
        /// construction and each new instance starts with an empty list. The public setter can
        /// still replace the list with null afterwards.
        /// </summary>
        public PointCardInfo()
        {
            if (ChargeItems == null)
            {
                ChargeItems = new List<PointCardChargeItemInfo>();
            }
        }
        string _PointCard_ID;

        string _PointCard_Type;

        string _PointCard_Name;

        decimal _PointCard_Price;

        int _PointCard_SrvCount;

        /// <summary>
        /// The validity term is split into a count and a unit string. Nothing in this class turns
        /// them into dates or checks that the number is positive.
        /// </summary>
        int _PointCard_ValidTerm_Number;

        string _PointCard_ValidTerm_Unit;

        /// <summary>
        /// Free text; this class does not parse or evaluate it.
        /// </summary>
        string _PointCard_Enable_Rule;

        string _Remark;

        /// <summary>
        /// Defaults to DateTime.MinValue until set; nothing here stamps it automatically.
        /// </summary>
        DateTime _Create_Date;

        string _Operator_Code;

        string _Operator_Name;

        string _Shop_Name;

        string _Shop_Code;

        string _Status;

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
        public int PointCard_ValidTerm_Number
        {
            get
            {
                return this._PointCard_ValidTerm_Number;
            }
            set
            {
                this._PointCard_ValidTerm_Number = value;
            }
        }
        public string PointCard_ValidTerm_Unit
        {
            get
            {
                if (this._PointCard_ValidTerm_Unit == null)
                {
                    return string.Empty;
                }
                return this._PointCard_ValidTerm_Unit;
            }
            set
            {
                this._PointCard_ValidTerm_Unit = value;
            }
        }
        public string PointCard_Enable_Rule
        {
            get
            {
                if (this._PointCard_Enable_Rule == null)
                {
                    return string.Empty;
                }
                return this._PointCard_Enable_Rule;
            }
            set
            {
                this._PointCard_Enable_Rule = value;
            }
        }
        public string Remark
        {
            get
            {
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                return this._Remark;
            }
            set
            {
                this._Remark = value;
            }
        }
        public DateTime Create_Date
        {
            get
            {
                return this._Create_Date;
            }
            set
            {
                this._Create_Date = value;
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
        /// An auto-property with a public setter. Only the constructor gives it a value, so it is
        /// non-null unless a caller assigns null.
        /// </summary>
        public List<PointCardChargeItemInfo> ChargeItems { get; set; }


        /// <summary>
        /// Precondition: ChargeItems must be non-null. The loop below enumerates it directly, and a
        /// null list throws NullReferenceException.
        /// </summary>
        public PointCardInfo Clone()
        {
            // The object initializer runs the constructor first, so the copy briefly gets its own
            // empty list, which is replaced below.
            var cloneOBJ = new PointCardInfo
            {
                PointCard_ID = PointCard_ID,
                PointCard_Type = PointCard_Type,
                PointCard_Name = PointCard_Name,
                PointCard_Price = PointCard_Price,
                PointCard_SrvCount = PointCard_SrvCount,
                PointCard_ValidTerm_Number = PointCard_ValidTerm_Number,
                PointCard_ValidTerm_Unit = PointCard_ValidTerm_Unit,
                PointCard_Enable_Rule = PointCard_Enable_Rule,
                Remark = Remark,
                Create_Date = Create_Date,
                Operator_Code = Operator_Code,
                Operator_Name = Operator_Name,
                Shop_Name = Shop_Name,
                Shop_Code = Shop_Code,
                Status = Status,

            };
            // A new list is built, so adding items to or removing items from the copy does not
            // change the original's list. The elements are added as the same references: changing
            // Quantity on an item in the copy also changes it in the original.
            var chargeItems = new List<PointCardChargeItemInfo>();
            foreach (var pointCardChargeItemInfo in ChargeItems)
            {
                chargeItems.Add(pointCardChargeItemInfo);
            }
            cloneOBJ.ChargeItems = chargeItems;
            return cloneOBJ;
        }
    }
}
