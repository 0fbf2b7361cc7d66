/*
 * Holds one line of a gift exchange: item type, code, name, unit, price, quantity and amount,
 * linked to a parent record by MasterID. GiftExchangeInfo keeps these lines in its Gifts list, and
 * its Clone calls Clone on each line, so every copied record gets its own line objects. String
 * properties read null as empty, and numeric fields start at zero.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale
{
    /// <summary>
    /// 兑换礼品详情
    /// </summary>
    [Serializable]
    public class GiftExchangeItemInfo
    {
        /// <summary>
        /// The empty constructor leaves every number at zero and every string null; the getters
        /// report those strings as empty.
        /// </summary>
        public GiftExchangeItemInfo() { }

        #region RID
        private int _RID;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        #endregion

        #region MasterID
        /// <summary>
        /// Only stored; nothing in this class checks it against the RID of a GiftExchangeInfo.
        /// </summary>
        private int _MasterID;

        public int MasterID
        {
            get { return _MasterID; }
            set { _MasterID = value; }
        }
        #endregion

        #region Item_Type
        private string _Item_Type;

        /// <summary>
        /// 货品类型
        /// </summary>
        public string Item_Type
        {
            get { if (_Item_Type == null) { return string.Empty; } else { return _Item_Type; } }
            set { _Item_Type = value; }
        }
        #endregion

        #region Item_Code
        private string _Item_Code;

        /// <summary>
        /// 货品代码
        /// </summary>
        public string Item_Code
        {
            get { if (_Item_Code == null) { return string.Empty; } else { return _Item_Code; } }
            set { _Item_Code = value; }
        }
        #endregion

        #region Item_Name
        private string _Item_Name;

        /// <summary>
        /// 货品名称
        /// </summary>
        public string Item_Name
        {
            get { if (_Item_Name == null) { return string.Empty; } else { return _Item_Name; } }
            set { _Item_Name = value; }
        }
        #endregion

        #region Unit
        private string _Unit;

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { if (_Unit == null) { return string.Empty; } else { return _Unit; } }
            set { _Unit = value; }
        }
        #endregion

        #region Price
        private decimal _Price;

        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        #endregion

        #region Quantity
        private decimal _Quantity;

        /// <summary>
        /// 兑换数量
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        #endregion

        #region Amount
        /// <summary>
        /// Amount is stored on its own and is not computed from Price and Quantity: with Price 5
        /// and Quantity 3 it stays 0 until a caller sets it, whether to 15 or any other figure.
        /// </summary>
        private decimal _Amount;

        /// <summary>
        /// 兑换金额
        /// </summary>
        public decimal Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        #endregion

        #region Operational
        /// <summary>
        /// 复制对象
        /// </summary>
        public GiftExchangeItemInfo Clone()
        {
            // Every field is an int, decimal or string, so this copy shares no changeable state
            // with the original; null strings come back as "".
            GiftExchangeItemInfo oInfo = new GiftExchangeItemInfo()
            {
                RID = this.RID,
                MasterID = this.MasterID,
                Item_Type = this.Item_Type,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Price = this.Price,
                Quantity = this.Quantity,
                Amount = this.Amount
            };
            return oInfo;
        }
        #endregion


    }
}
