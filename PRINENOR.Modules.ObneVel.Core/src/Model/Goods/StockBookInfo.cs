/*
 * Records one stock movement of an item in a storage: the quantity moved, the quantity before and
 * after, price and amount, direction, class and business number, with operator, shop and time. It
 * is a plain serializable record with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// StockBookInfo
    /// </summary>
    [Serializable]
    public class StockBookInfo
    {
        public int RID { get; set; }
        public int Stock_ID { get; set; }
        public string Storage_Code { get; set; }
        public string Storage_Name { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal This_Quantity { get; set; }
        /// <summary>
        /// This class does not derive After_Quantity from Pre_Quantity and This_Quantity or check
        /// that they agree; whoever fills it must set all three.
        /// </summary>
        public decimal Pre_Quantity { get; set; }
        public decimal After_Quantity { get; set; }
        public decimal Amount { get; set; }
        public string Direction { get; set; }
        public string Class_Code { get; set; }
        public string Class_Name { get; set; }
        public string Biz_No { get; set; }
        public DateTime Operate_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        public string Remark { get; set; }
    }
}
