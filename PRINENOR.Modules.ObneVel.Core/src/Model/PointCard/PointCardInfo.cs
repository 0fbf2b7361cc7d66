/*
 * Serializable data carrier for a point card: its type, name, price, service count and validity
 * term, with one charge item's code, name, unit, price, discounted price and quantity, plus shop,
 * operator and status fields. It holds no logic, and every member is a settable auto-property.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.PointCard
{
    /// <summary>
    /// PointCardInfo
    /// </summary>
    [Serializable]
    public class PointCardInfo
    {
        public string PointCard_Type { get; set; }
        public string PointCard_Name { get; set; }
        public decimal PointCard_Price { get; set; }
        public int PointCard_SrvCount { get; set; }
        public string PointCard_ID { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new instance can be iterated or appended to without a null
        /// check. It is null only if a caller assigns null.
        /// </summary>
        public System.Collections.Generic.List<PointCardChargeItemInfo> ChargeItems { get; set; } = new System.Collections.Generic.List<PointCardChargeItemInfo>();
        public int RID { get; set; }
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal Discounted_Price { get; set; }
        public decimal Quantity { get; set; }
        public int PointCard_ValidTerm_Number { get; set; }
        public string PointCard_ValidTerm_Unit { get; set; }
        public string Remark { get; set; }
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Shop_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Status { get; set; }
        public string PointCard_Enable_Rule { get; set; }
    }
}
