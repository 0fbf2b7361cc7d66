/*
 * Describes one item bound to a card: its type, code, name and unit, its list price and discounted
 * price, and a decimal quantity, tied to a card by PointCard_ID. String properties other than
 * PointCard_ID read as string.Empty when null. Clone returns a property-by-property copy that
 * shares no mutable state with the original.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Models.PointCard
{
    /// <summary>
    /// 次卡中绑定的项目明细
    /// </summary>
    [Serializable]
    public class PointCardChargeItemInfo
    {
        int _RID;

        string _PointCard_ID;

        string _Item_Type;

        string _Item_Code;

        string _Item_Name;

        string _Unit;

        decimal _Price;

        /// <summary>
        /// Stored separately from _Price. Nothing here computes it from _Price or requires it to be
        /// lower, so both must be set explicitly.
        /// </summary>
        decimal _Discounted_Price;

        /// <summary>
        /// A decimal rather than an int, so fractional quantities such as 1.5 can be held. No sign
        /// check is made.
        /// </summary>
        decimal _Quantity;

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
        public string Item_Type
        {
            get
            {
                if (this._Item_Type == null)
                {
                    return string.Empty;
                }
                return this._Item_Type;
            }
            set
            {
                this._Item_Type = value;
            }
        }
        /// <summary>
        /// Returns the raw field, so an item with no card ID set reports null here rather than
        /// string.Empty.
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
        public string Item_Code
        {
            get
            {
                if (this._Item_Code == null)
                {
                    return string.Empty;
                }
                return this._Item_Code;
            }
            set
            {
                this._Item_Code = value;
            }
        }
        public string Item_Name
        {
            get
            {
                if (this._Item_Name == null)
                {
                    return string.Empty;
                }
                return this._Item_Name;
            }
            set
            {
                this._Item_Name = value;
            }
        }
        public string Unit
        {
            get
            {
                if (this._Unit == null)
                {
                    return string.Empty;
                }
                return this._Unit;
            }
            set
            {
                this._Unit = value;
            }
        }
        public decimal Price
        {
            get
            {
                return this._Price;
            }
            set
            {
                this._Price = value;
            }
        }
        public decimal Discounted_Price
        {
            get
            {
                return this._Discounted_Price;
            }
            set
            {
                this._Discounted_Price = value;
            }
        }
        public decimal Quantity
        {
            get
            {
                return this._Quantity;
            }
            set
            {
                this._Quantity = value;
            }
        }

        /// <summary>
        /// The copy is taken through the getters. An item with no Unit set clones with Unit "",
        /// while a null PointCard_ID stays null. Every member is a value type or an immutable
        /// string.
        /// </summary>
        public PointCardChargeItemInfo Clone()
        {
            return new PointCardChargeItemInfo
            {
                RID = this.RID,
                PointCard_ID = this.PointCard_ID,
                Item_Type = this.Item_Type,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Discounted_Price = this.Discounted_Price,
                Quantity = this.Quantity

            };
        }
    }
}
