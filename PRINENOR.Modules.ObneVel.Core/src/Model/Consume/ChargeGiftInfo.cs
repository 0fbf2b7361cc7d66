/*
 * Holds one gift line with type, name, quantity and unit; the decimal Quantity is sent as a
 * Decimal parameter.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
    /// <summary>
    /// ChargeGiftInfo 消费单赠品
    /// </summary>
    [Serializable]
    public class ChargeGiftInfo
    {
        public string Gift_Type { get; set; }
        public string Item_Name { get; set; }
        public decimal Quantity { get; set; }
        public string Unit { get; set; }
    }
}
