/*
 * Ties one item to a point card by PointCard_ID, with the item's price, discounted price and
 * quantity, and the card's type, name, price, service count and validity term. It is a plain
 * serializable record with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.PointCard
{
    /// <summary>
    /// PointCardChargeItemInfo
    /// </summary>
    [Serializable]
    public class PointCardChargeItemInfo
    {
        public string PointCard_ID { get; set; }
        public int RID { get; set; }
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Discounted_Price is stored next to Price and is not computed from it here.
        /// </summary>
        public decimal Discounted_Price { get; set; }
        public decimal Quantity { get; set; }
        public string PointCard_Type { get; set; }
        public string PointCard_Name { get; set; }
        public decimal PointCard_Price { get; set; }
        public int PointCard_SrvCount { get; set; }
        /// <summary>
        /// Validity is split into a number and a unit string, and nothing here turns them into
        /// dates.
        /// </summary>
        public int PointCard_ValidTerm_Number { get; set; }
        public string PointCard_ValidTerm_Unit { get; set; }
        public string Remark { get; set; }
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Status { get; set; }
    }
}
