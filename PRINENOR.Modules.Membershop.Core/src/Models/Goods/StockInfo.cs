/*
 * Describes the stock held for one item at one shop: the item code and name, the count and amount,
 * a status, a lock reason, and when and by whom the amount was last refreshed. String getters
 * return "" for null fields; numeric and date properties return stored values, so unset ones read
 * as 0 or DateTime.MinValue. Nothing here recomputes the amount or changes the status, so callers
 * keep these values in step. Clone copies every property into a new instance.
 */
using System;
using PRINENOR.FX;
/// <summary>
///库存信息
/// </summary>
namespace PRINENOR.Modules.Membershop.Core.Models.Goods
{
    /// <summary>
    ///库存信息
    /// </summary>
    [Serializable]
    public class StockInfo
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
                // Nothing in this class makes a shop and item pair unique; two instances may hold
                // the same Shop_Code and Item_Code.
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
        /// 库存数量
        /// </summary>
        private Decimal _Stock_Count;
        /// <summary>
        /// 库存数量
        /// </summary>
        public Decimal Stock_Count
        {
            // Decimal, so fractional counts are allowed; a negative count is not blocked.
            get
            {
                return this._Stock_Count;
            }
            set
            {
                this._Stock_Count = value;
            }
        }
        /// <summary>
        /// 库存金额
        /// </summary>
        private Decimal _Stock_Amount;
        /// <summary>
        /// 库存金额
        /// </summary>
        public Decimal Stock_Amount
        {
            // Not recalculated when Stock_Count changes; the refresh date and operator fields are
            // set separately by callers and do not update on their own.
            get
            {
                return this._Stock_Amount;
            }
            set
            {
                this._Stock_Amount = value;
            }
        }
        /// <summary>
        /// 库存状态
        /// </summary>
        private String _Stock_Status;
        /// <summary>
        /// 库存状态
        /// </summary>
        public String Stock_Status
        {
            get
            {
                // Free text with no values defined here; setting Lock_Desc does not change it, and
                // an unset status reads as "".
                if (this._Stock_Status == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Stock_Status;
                }
            }
            set
            {
                this._Stock_Status = value;
            }
        }
        /// <summary>
        /// 锁定原因
        /// </summary>
        private String _Lock_Desc;
        /// <summary>
        /// 锁定原因
        /// </summary>
        public String Lock_Desc
        {
            get
            {
                // Independent of Stock_Status; a lock reason can be present while the status says
                // anything, or nothing.
                if (this._Lock_Desc == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Lock_Desc;
                }
            }
            set
            {
                this._Lock_Desc = value;
            }
        }
        /// <summary>
        /// 库存金额刷新日期
        /// </summary>
        private DateTime _Stock_Amount_Refresh_Date;
        /// <summary>
        /// 库存金额刷新日期
        /// </summary>
        public DateTime Stock_Amount_Refresh_Date
        {
            get
            {
                // Reads as DateTime.MinValue when the amount has never been refreshed.
                return this._Stock_Amount_Refresh_Date;
            }
            set
            {
                this._Stock_Amount_Refresh_Date = value;
            }
        }
        /// <summary>
        /// 库存金额刷新操作人编码
        /// </summary>
        private String _Stock_Amount_Refresh_Operator_Code;
        /// <summary>
        /// 库存金额刷新操作人编码
        /// </summary>
        public String Stock_Amount_Refresh_Operator_Code
        {
            get
            {
                if (this._Stock_Amount_Refresh_Operator_Code == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Stock_Amount_Refresh_Operator_Code;
                }
            }
            set
            {
                this._Stock_Amount_Refresh_Operator_Code = value;
            }
        }
        /// <summary>
        /// 库存金额刷新操作人名称
        /// </summary>
        private String _Stock_Amount_Refresh_Operator_Name;
        /// <summary>
        /// 库存金额刷新操作人名称
        /// </summary>
        public String Stock_Amount_Refresh_Operator_Name
        {
            get
            {
                if (this._Stock_Amount_Refresh_Operator_Name == null)
                {
                    return string.Empty;
                }
                else
                {
                return this._Stock_Amount_Refresh_Operator_Name;
                }
            }
            set
            {
                this._Stock_Amount_Refresh_Operator_Name = value;
            }
        }

        /// <summary>
        /// Returns a new, separate instance with every property copied; string fields that were
        /// null in the source hold "" in the copy.
        /// </summary>
        public StockInfo Clone()
        {
            StockInfo result = new StockInfo();
            result.RID = this.RID;
            result.Shop_Code = this.Shop_Code;
            result.Item_Code = this.Item_Code;
            result.Item_Name = this.Item_Name;
            // Decimal and DateTime values are copied by value, so later changes to the source's
            // count or amount do not reach the copy.
            result.Stock_Count = this.Stock_Count;
            result.Stock_Amount = this.Stock_Amount;
            result.Stock_Status = this.Stock_Status;
            result.Lock_Desc = this.Lock_Desc;
            result.Stock_Amount_Refresh_Date = this.Stock_Amount_Refresh_Date;
            result.Stock_Amount_Refresh_Operator_Code = this.Stock_Amount_Refresh_Operator_Code;
            result.Stock_Amount_Refresh_Operator_Name = this.Stock_Amount_Refresh_Operator_Name;

            return result;
        }
    }
}
