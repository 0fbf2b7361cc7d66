/*
 * Holds one member-level discount and member price for an item in a shop; unlike in
 * ChargeItemDictInfo, RID and Price are strings here, so they need converting before any numeric
 * comparison.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// ChargeItemDiscountInfo
    /// </summary>
    [Serializable]
    public class ChargeItemDiscountInfo
    {
        public string Shop_Code { get; set; }
        public string Item_Code { get; set; }
        public string Level_Code { get; set; }
        public decimal Member_Discount { get; set; }
        public decimal Member_Price { get; set; }
        public string RID { get; set; }
        public string Item_Name { get; set; }
        public string Price { get; set; }
    }
}
