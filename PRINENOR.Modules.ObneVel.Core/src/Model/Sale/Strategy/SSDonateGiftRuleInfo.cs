/*
 * Holds one gift-donation rule for a strategy: a Charges trigger amount and the item to give,
 * named by code, name and unit, with a quantity and unit price. CharegeSaleStrategyInfo keeps
 * instances of it in DonateGiftRules. Clone returns a field-by-field copy, with null strings
 * turned into "".
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy
{
    /// <summary>
    /// 赠送礼品规则
    /// </summary>
    [Serializable]
    public class SSDonateGiftRuleInfo
    {
        #region RID
        private int _RID;

        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        #endregion

        #region Strategy_Code
        private string _Strategy_Code;

        /// <summary>
        /// 策略代码
        /// </summary>
        public string Strategy_Code
        {
            get { if (_Strategy_Code == null) { return string.Empty; } else { return _Strategy_Code; } }
            set { _Strategy_Code = value; }
        }
        #endregion

        #region Charges
        /// <summary>
        /// A decimal with no range check; zero and negative thresholds are stored as given.
        /// </summary>
        private decimal _Charges;

        /// <summary>
        /// 触发条件金额
        /// </summary>
        public decimal Charges
        {
            get { return _Charges; }
            set { _Charges = value; }
        }
        #endregion

        #region Item_Code
        /// <summary>
        /// Item_Code, Item_Name and Unit are copied text only; nothing here checks that the code
        /// names an existing item or that the name matches it.
        /// </summary>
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

        #region Quantity
        /// <summary>
        /// A decimal, so fractional quantities such as 0.5 are accepted; there is no lower bound.
        /// </summary>
        private decimal _Quantity;

        /// <summary>
        /// 赠送数量
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        #endregion

        #region Price
        /// <summary>
        /// The class stores no total: a value for the gift, such as 2 × 10 = 20 for Quantity 2 and
        /// Price 10, must be worked out by callers.
        /// </summary>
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

        #region 业务方法
        /// <summary>
        /// 复制对象
        /// </summary>
        public SSDonateGiftRuleInfo Clone()
        {
            // CharegeSaleStrategyInfo.Clone adds rule objects without calling this method, so this
            // copy is made only when a caller invokes it directly.
            SSDonateGiftRuleInfo oInfo = new SSDonateGiftRuleInfo()
            {
                RID = this.RID,
                Strategy_Code = this.Strategy_Code,
                Charges = this.Charges,
                Item_Code = this.Item_Code,
                Item_Name = this.Item_Name,
                Unit = this.Unit,
                Quantity = this.Quantity,
                Price = this.Price
            };
            return oInfo;
        }
        #endregion


    }
}
