/*
 * Holds one item row as plain auto-properties with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Gift
{
    /// <summary>
    /// GiftDonateItemInfo
    /// </summary>
    [Serializable]
    public class GiftDonateItemInfo
    {
        public int MasterID { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Amount is stored on its own and is not derived from Quantity and Price, so changing
        /// either leaves it as it was.
        /// </summary>
        public decimal Amount { get; set; }
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public string Bill_No { get; set; }
        public int RID { get; set; }
    }
}
