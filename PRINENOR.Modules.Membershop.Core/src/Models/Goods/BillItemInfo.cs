/*
 * Describes one line of a bill: the item's type, category, code, name, input code, spec, unit,
 * price, quantity and amount, the parent bill's key in MasterID, and a list of device ID entries.
 * String getters return "" for null fields, and numeric properties return their stored values.
 * DeviceIDs is created lazily on first read, so it reads as an empty list rather than null. Clone
 * copies every scalar property and fills a new list with a Clone of each device ID entry, so the
 * copy never shares a list with its source.
 */
using System;
using PRINENOR.FX;
using System.Collections.Generic;
/// <summary>
///单据单品信息
/// </summary>
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    ///单据单品信息
    /// </summary>
    [Serializable]
    public class BillItemInfo
    {
        /// <summary>
        /// 主键
        /// </summary>
        private Int32 _RID;
        /// <summary>
        /// 主键
        /// </summary>
        public Int32 RID
        {
            get
            {
                // Defaults to 0 for a line that was never given a key; Clone copies it unchanged.
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }
        /// <summary>
        /// 单据表主键ID
        /// </summary>
        private Int32 _MasterID;
        /// <summary>
        /// 单据表主键ID
        /// </summary>
        public Int32 MasterID
        {
            // The parent bill's key is a plain Int32, 0 when unset; nothing here checks that it
            // names an existing bill, and InBillInfo.Clone keeps it through BillItemInfo.Clone.
            get
            {
                return this._MasterID;
            }
            set
            {
                this._MasterID = value;
            }
        }
        /// <summary>
        /// 单品类型
        /// </summary>
        private String _Item_Type;
        /// <summary>
        /// 单品类型
        /// </summary>
        public String Item_Type
        {
            get
            {
                // Free text with no fixed set of values; null reads as "".
                if (this._Item_Type == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Item_Type;
                }
            }
            set
            {
                this._Item_Type = value;
            }
        }
        /// <summary>
        /// 单品种类
        /// </summary>
        private String _Item_Category;
        /// <summary>
        /// 单品种类
        /// </summary>
        public String Item_Category
        {
            get
            {
                if (this._Item_Category == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Item_Category;
                }
            }
            set
            {
                this._Item_Category = value;
            }
        }
        /// <summary>
        /// 单品编码
        /// </summary>
        private String _Item_Code;
        /// <summary>
        /// 单品编码
        /// </summary>
        public String Item_Code
        {
            get
            {
                // The item code is copied text, not a reference to a goods record, so later
                // changes elsewhere do not reach this line.
                if (this._Item_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Item_Code;
                }
            }
            set
            {
                this._Item_Code = value;
            }
        }
        /// <summary>
        /// 单品名称
        /// </summary>
        private String _Item_Name;
        /// <summary>
        /// 单品名称
        /// </summary>
        public String Item_Name
        {
            get
            {
                if (this._Item_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Item_Name;
                }
            }
            set
            {
                this._Item_Name = value;
            }
        }
        /// <summary>
        /// 单品助记码
        /// </summary>
        private String _Input_Code;
        /// <summary>
        /// 单品助记码
        /// </summary>
        public String Input_Code
        {
            get
            {
                if (this._Input_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Input_Code;
                }
            }
            set
            {
                this._Input_Code = value;
            }
        }
        /// <summary>
        /// 规格型号编码码
        /// </summary>
        private String _Item_SpecCode;
        /// <summary>
        /// 规格型号编码码
        /// </summary>
        public String Item_SpecCode
        {
            get
            {
                if (this._Item_SpecCode == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Item_SpecCode;
                }
            }
            set
            {
                this._Item_SpecCode = value;
            }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        private String _Item_Spec;
        /// <summary>
        /// 规格型号
        /// </summary>
        public String Item_Spec
        {
            get
            {
                if (this._Item_Spec == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Item_Spec;
                }
            }
            set
            {
                this._Item_Spec = value;
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        private String _Unit;
        /// <summary>
        /// 单位
        /// </summary>
        public String Unit
        {
            get
            {
                if (this._Unit == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Unit;
                }
            }
            set
            {
                this._Unit = value;
            }
        }
        /// <summary>
        /// 单品价格
        /// </summary>
        private Decimal _Price;
        /// <summary>
        /// 单品价格
        /// </summary>
        public Decimal Price
        {
            // Decimal with no range check; a negative or zero price is stored as given.
            get
            {
                return this._Price;
            }
            set
            {
                this._Price = value;
            }
        }
        /// <summary>
        /// 数量
        /// </summary>
        private Decimal _Quantity;
        /// <summary>
        /// 数量
        /// </summary>
        public Decimal Quantity
        {
            // Decimal, so fractional quantities such as 0.5 are allowed; the sign is not checked.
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
        /// 单据金额
        /// </summary>
        private Decimal _Amount;
        /// <summary>
        /// 单据金额
        /// </summary>
        public Decimal Amount
        {
            // Amount is not computed from Price and Quantity; with Price 2.5 and Quantity 4 it
            // keeps whatever was assigned, 0 if nothing was, rather than 10.
            get
            {
                return this._Amount;
            }
            set
            {
                this._Amount = value;
            }
        }

        /// <summary>
        /// Null until DeviceIDs is first read or assigned.
        /// </summary>
        private List<BillItemDeviceIDInfo> _DeviceIDs;
        public List<BillItemDeviceIDInfo> DeviceIDs
        {
            get
            {
                // The first read allocates and stores an empty list, so reading has a side effect
                // and every later read returns that same list instance; callers can add entries to
                // it directly.
                if (_DeviceIDs == null)
                {
                    _DeviceIDs = new List<BillItemDeviceIDInfo>();
                }

                return _DeviceIDs;
            }
            // Null is accepted here; the next read replaces it with a new empty list, so the
            // getter never returns null.
            set
            {
                _DeviceIDs = value;
            }
        }


        /// <summary>
        /// Returns a new line with every scalar property copied and its own list of cloned device
        /// ID entries.
        /// </summary>
        public BillItemInfo Clone()
        {
            BillItemInfo result = new BillItemInfo();
            result.RID = this.RID;
            result.MasterID = this.MasterID;
            result.Item_Type = this.Item_Type;
            result.Item_Category = this.Item_Category;
            result.Item_Code = this.Item_Code;
            result.Item_Name = this.Item_Name;
            result.Input_Code = this.Input_Code;
            result.Item_SpecCode = this.Item_SpecCode;
            result.Item_Spec = this.Item_Spec;
            result.Unit = this.Unit;
            result.Price = this.Price;
            result.Quantity = this.Quantity;
            result.Amount = this.Amount;
            // A new list is built instead of handing over the source's DeviceIDs, so adding or
            // removing entries on the copy does not change the source's list.
            List<BillItemDeviceIDInfo> ids = new List<BillItemDeviceIDInfo>();
            // Reading DeviceIDs runs the lazy creation on the source, so cloning a line whose list
            // was still null leaves the source holding an empty list; each entry must be non-null
            // because its Clone is called.
            foreach (BillItemDeviceIDInfo id in DeviceIDs)
            {
                ids.Add(id.Clone());
            }
            // The copy's list keeps the source's order; an empty source list gives an empty list
            // in the copy.
            result.DeviceIDs = ids;

            return result;
        }
    }
}
