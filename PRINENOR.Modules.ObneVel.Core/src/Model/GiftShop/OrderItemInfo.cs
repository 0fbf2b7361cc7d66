/*
 * Holds one line of an order: the parent order id, type and category, item code and name, unit,
 * price, quantity, amount and picture. String getters return string.Empty for null, and Clone
 * copies every property into a new object; OrderInfo.Clone uses it to copy each item line.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.GiftShop
{
    /// <summary>
    /// 订单子项表
    /// </summary>
    [Serializable]
    public class OrderItemInfo
    {
        /// <summary>
        /// RID
        /// </summary>
        private int _RID;
        public int RID
        {
            get { return _RID; }
            set { _RID = value; }
        }
        /// <summary>
        /// 订单头ID
        /// </summary>
        private int _Order_ID;
        /// <summary>
        /// Points to the parent OrderInfo by its RID value only; the class keeps no reference to
        /// the order, and this reads 0 until set.
        /// </summary>
        public int Order_ID
        {
            get { return _Order_ID; }
            set { _Order_ID = value; }
        }
        /// <summary>
        /// 明细类型
        /// </summary>
        private string _Item_Type;
        public string Item_Type
        {
            get { if (_Item_Type == null) return string.Empty; return _Item_Type; }
            set { _Item_Type = value; }
        }
        /// <summary>
        /// 明细类别
        /// </summary>
        private string _Item_Category;
        public string Item_Category
        {
            get { if (_Item_Category == null) return string.Empty; return _Item_Category; }
            set { _Item_Category = value; }
        }
        /// <summary>
        /// 商品编码
        /// </summary>
        private string _Item_Code;
        public string Item_Code
        {
            get { if (_Item_Code == null) return string.Empty; return _Item_Code; }
            set { _Item_Code = value; }
        }
        /// <summary>
        /// 商品名称
        /// </summary>
        private string _Item_Name;
        public string Item_Name
        {
            get { if (_Item_Name == null) return string.Empty; return _Item_Name; }
            set { _Item_Name = value; }
        }
        private string _Unit;
        public string Unit
        {
            get { if (_Unit == null) return string.Empty; return _Unit; }
            set { _Unit = value; }
        }
        /// <summary>
        /// 单价
        /// </summary>
        private decimal _Price;
        public decimal Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        private decimal _Quantity;
        /// <summary>
        /// A decimal, so fractional quantities such as 0.5 are accepted; no check against zero or
        /// negative values is made.
        /// </summary>
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }
        /// <summary>
        /// 总价
        /// </summary>
        private decimal _Amount;
        /// <summary>
        /// Amount is stored, not computed: the class never multiplies Price by Quantity, so with
        /// Price 12.50 and Quantity 3 Amount holds 37.50 only if the caller assigned it. A decimal
        /// keeps such products exact.
        /// </summary>
        public decimal Amount
        {
            get { return _Amount; }
            set { _Amount = value; }
        }
        /// <summary>
        /// 图片
        /// </summary>
        private string _Item_Pic;
        public string Item_Pic
        {
            get { if (_Item_Pic == null) return string.Empty; return _Item_Pic; }
            set { _Item_Pic = value; }
        }

        /// <summary>
        /// All members are value types or strings, so the copy is independent; a null Item_Pic on
        /// the source becomes an empty string on the copy.
        /// </summary>
        public OrderItemInfo Clone()
        {
            OrderItemInfo cloneObj = new OrderItemInfo();
            cloneObj.RID = this.RID;
            cloneObj.Order_ID = this.Order_ID;
            cloneObj.Item_Type = this.Item_Type;
            cloneObj.Item_Category = this.Item_Category;
            cloneObj.Item_Code = this.Item_Code;
            cloneObj.Item_Name = this.Item_Name;
            cloneObj.Unit = this.Unit;
            cloneObj.Price = this.Price;
            cloneObj.Quantity = this.Quantity;
            cloneObj.Amount = this.Amount;
            cloneObj.Item_Pic = this.Item_Pic;
            return cloneObj;
        }
    }
}
