/*
 * Holds one charge book line with item, unit, price, quantity, charges and waiter. MasterID is its
 * only int, so TableDAO uses it as identity only when it is the chosen key; any other key gives no
 * identity.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
    /// <summary>
    /// ChargeBookItemInfo
    /// </summary>
    [Serializable]
    public class ChargeBookItemInfo
    {
        public int MasterID { get; set; }
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Charges { get; set; }
        public string Remark { get; set; }
        public string Waiter_Code { get; set; }
        public string Waiter_Name { get; set; }
    }
}
