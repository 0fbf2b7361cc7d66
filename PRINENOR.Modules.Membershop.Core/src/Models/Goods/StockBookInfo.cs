/*
 * Describes one stock ledger entry: which stock record, warehouse and item it concerns, the price,
 * the quantity moved, stock before and after, the amount, a direction, the bill class and number,
 * the trading party, the operator and date, the shop and a remark. String getters return "" for
 * null fields; numeric and date properties return stored values, so unset ones read as 0 or
 * DateTime.MinValue. The class computes nothing: quantities, amount and direction are all whatever
 * the caller assigns, and no rule links them. Clone copies every property into a new entry through
 * the public getters and setters.
 */
using System;
using PRINENOR.FX;
/// <summary>
///出入库流水账
/// </summary>
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    ///出入库流水账
    /// </summary>
    [Serializable]
    public class StockBookInfo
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
                // Defaults to 0; Clone copies it, so a copy carries the same RID as its source.
                return this._RID;
            }
            set
            {
                this._RID = value;
            }
        }
        /// <summary>
        /// 库存主键
        /// </summary>
        private Int32 _Stock_ID;
        /// <summary>
        /// 库存主键
        /// </summary>
        public Int32 Stock_ID
        {
            get
            {
                // The stock record's key is a plain Int32, 0 when unset; nothing here checks it
                // against a StockInfo or its RID.
                return this._Stock_ID;
            }
            set
            {
                this._Stock_ID = value;
            }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        private String _Storage_Code;
        /// <summary>
        /// 仓库编码
        /// </summary>
        public String Storage_Code
        {
            get
            {
                // Storage_Code and Storage_Name are stored separately; setting one does not update
                // the other.
                if (this._Storage_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Storage_Code;
                }
            }
            set
            {
                this._Storage_Code = value;
            }
        }
        /// <summary>
        /// 仓库名称
        /// </summary>
        private String _Storage_Name;
        /// <summary>
        /// 仓库名称
        /// </summary>
        public String Storage_Name
        {
            get
            {
                if (this._Storage_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Storage_Name;
                }
            }
            set
            {
                this._Storage_Name = value;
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
                // The item code is copied text, not a reference, so later changes to the item
                // elsewhere do not reach this entry.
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
        /// 规格型号编码
        /// </summary>
        private String _Item_SpecCode;
        /// <summary>
        /// 规格型号编码
        /// </summary>
        public String Item_SpecCode
        {
            get
            {
                // Kept apart from Item_Spec; the class holds no link between the spec code and its
                // text.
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
                // Free text with no fixed set of units; null reads as "".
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
        /// 单价
        /// </summary>
        private Decimal _Price;
        /// <summary>
        /// 单价
        /// </summary>
        public Decimal Price
        {
            get
            {
                // Decimal with no range check; the price is stored exactly as given.
                return this._Price;
            }
            set
            {
                this._Price = value;
            }
        }
        /// <summary>
        /// 本次数量
        /// </summary>
        private Decimal _This_Quantity;
        /// <summary>
        /// 本次数量
        /// </summary>
        public Decimal This_Quantity
        {
            get
            {
                // Nothing here enforces that After_Quantity follows from Pre_Quantity and
                // This_Quantity: with Pre_Quantity 10 and This_Quantity 3 the entry holds whatever
                // After_Quantity the caller assigns, whether 13, 7 or 0, and Direction is never
                // consulted.
                return this._This_Quantity;
            }
            set
            {
                this._This_Quantity = value;
            }
        }
        /// <summary>
        /// 手前库存数量
        /// </summary>
        private Decimal _Pre_Quantity;
        /// <summary>
        /// 手前库存数量
        /// </summary>
        public Decimal Pre_Quantity
        {
            get
            {
                // Decimal defaulting to 0; a negative value is not blocked.
                return this._Pre_Quantity;
            }
            set
            {
                this._Pre_Quantity = value;
            }
        }
        /// <summary>
        /// 操作后库存数量
        /// </summary>
        private Decimal _After_Quantity;
        /// <summary>
        /// 操作后库存数量
        /// </summary>
        public Decimal After_Quantity
        {
            get
            {
                // Set by the caller like the other quantities; the getter returns the stored value
                // and does no arithmetic.
                return this._After_Quantity;
            }
            set
            {
                this._After_Quantity = value;
            }
        }
        /// <summary>
        /// 本次金额
        /// </summary>
        private Decimal _Amount;
        /// <summary>
        /// 本次金额
        /// </summary>
        public Decimal Amount
        {
            get
            {
                // Not computed as Price times This_Quantity; with Price 5 and This_Quantity 3 it
                // stays at whatever was assigned rather than 15.
                return this._Amount;
            }
            set
            {
                this._Amount = value;
            }
        }
        /// <summary>
        /// 数据方向
        /// </summary>
        private String _Direction;
        /// <summary>
        /// 数据方向
        /// </summary>
        public String Direction
        {
            get
            {
                // A string with no values defined here; an unset direction reads as "", so code
                // that branches on it has to handle that case as well.
                if (this._Direction == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Direction;
                }
            }
            set
            {
                this._Direction = value;
            }
        }
        /// <summary>
        /// 单据类别代码
        /// </summary>
        private String _Class_Code;
        /// <summary>
        /// 单据类别代码
        /// </summary>
        public String Class_Code
        {
            get
            {
                // Class_Code and Class_Name are independent strings; the code is not looked up to
                // fill the name.
                if (this._Class_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Class_Code;
                }
            }
            set
            {
                this._Class_Code = value;
            }
        }
        /// <summary>
        /// 单据类别名称
        /// </summary>
        private String _Class_Name;
        /// <summary>
        /// 单据类别名称
        /// </summary>
        public String Class_Name
        {
            get
            {
                if (this._Class_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Class_Name;
                }
            }
            set
            {
                this._Class_Name = value;
            }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        private String _Biz_No;
        /// <summary>
        /// 单据编号
        /// </summary>
        public String Biz_No
        {
            get
            {
                // The bill number is plain text; nothing checks that it matches an existing bill
                // or that entries carry distinct numbers.
                if (this._Biz_No == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Biz_No;
                }
            }
            set
            {
                this._Biz_No = value;
            }
        }
        /// <summary>
        /// 往来单位编码
        /// </summary>
        private String _TradingObject_Code;
        /// <summary>
        /// 往来单位编码
        /// </summary>
        public String TradingObject_Code
        {
            get
            {
                // Trading party code and name are stored separately with no link between them.
                if (this._TradingObject_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._TradingObject_Code;
                }
            }
            set
            {
                this._TradingObject_Code = value;
            }
        }
        /// <summary>
        /// 往来单位名称
        /// </summary>
        private String _TradingObject_Name;
        /// <summary>
        /// 往来单位名称
        /// </summary>
        public String TradingObject_Name
        {
            get
            {
                if (this._TradingObject_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._TradingObject_Name;
                }
            }
            set
            {
                this._TradingObject_Name = value;
            }
        }
        /// <summary>
        /// 单据操作日期
        /// </summary>
        private DateTime _Operate_Date;
        /// <summary>
        /// 单据操作日期
        /// </summary>
        public DateTime Operate_Date
        {
            get
            {
                // An unset operation date reads as DateTime.MinValue rather than null.
                return this._Operate_Date;
            }
            set
            {
                this._Operate_Date = value;
            }
        }
        /// <summary>
        /// 单据操作人编码
        /// </summary>
        private String _Operator_Code;
        /// <summary>
        /// 单据操作人编码
        /// </summary>
        public String Operator_Code
        {
            get
            {
                // Operator_Code and Operator_Name are independent; setting one leaves the other
                // unchanged.
                if (this._Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Operator_Code;
                }
            }
            set
            {
                this._Operator_Code = value;
            }
        }
        /// <summary>
        /// 单据操作人名称
        /// </summary>
        private String _Operator_Name;
        /// <summary>
        /// 单据操作人名称
        /// </summary>
        public String Operator_Name
        {
            get
            {
                if (this._Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Operator_Name;
                }
            }
            set
            {
                this._Operator_Name = value;
            }
        }
        /// <summary>
        /// 店铺代码
        /// </summary>
        private String _Shop_Code;
        /// <summary>
        /// 店铺代码
        /// </summary>
        public String Shop_Code
        {
            get
            {
                // The shop code is free text; nothing here ties it to Storage_Code.
                if (this._Shop_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Code;
                }
            }
            set
            {
                this._Shop_Code = value;
            }
        }
        /// <summary>
        /// 店铺名称
        /// </summary>
        private String _Shop_Name;
        /// <summary>
        /// 店铺名称
        /// </summary>
        public String Shop_Name
        {
            get
            {
                if (this._Shop_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Shop_Name;
                }
            }
            set
            {
                this._Shop_Name = value;
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private String _Remark;
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get
            {
                // Free text with no length limit; null reads as "".
                if (this._Remark == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Remark;
                }
            }
            set
            {
                this._Remark = value;
            }
        }

        /// <summary>
        /// Returns a new, separate entry holding a copy of every property of this one.
        /// </summary>
        public StockBookInfo Clone()
        {
            // A new instance starts with every field at its default, so a property missing from
            // the list below would read as "", 0 or DateTime.MinValue in the copy.
            StockBookInfo result = new StockBookInfo();
            result.RID = this.RID;
            result.Stock_ID = this.Stock_ID;
            // Reading through the getter turns a null field into "", so the copy's string fields
            // never hold null.
            result.Storage_Code = this.Storage_Code;
            result.Storage_Name = this.Storage_Name;
            result.Item_Code = this.Item_Code;
            result.Item_Name = this.Item_Name;
            result.Item_SpecCode = this.Item_SpecCode;
            result.Item_Spec = this.Item_Spec;
            result.Unit = this.Unit;
            result.Price = this.Price;
            // The three quantities are copied as they are, so whatever relation they had,
            // consistent or not, carries over unchanged.
            result.This_Quantity = this.This_Quantity;
            result.Pre_Quantity = this.Pre_Quantity;
            result.After_Quantity = this.After_Quantity;
            result.Amount = this.Amount;
            result.Direction = this.Direction;
            result.Class_Code = this.Class_Code;
            result.Class_Name = this.Class_Name;
            result.Biz_No = this.Biz_No;
            result.TradingObject_Code = this.TradingObject_Code;
            result.TradingObject_Name = this.TradingObject_Name;
            // DateTime is a value type, so the copy's date is independent of the source's.
            result.Operate_Date = this.Operate_Date;
            result.Operator_Code = this.Operator_Code;
            result.Operator_Name = this.Operator_Name;
            result.Shop_Code = this.Shop_Code;
            result.Shop_Name = this.Shop_Name;
            result.Remark = this.Remark;

            return result;
        }
    }
}
