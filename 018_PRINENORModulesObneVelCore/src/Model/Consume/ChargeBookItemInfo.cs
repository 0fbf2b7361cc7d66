using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Consume
{
    /// <summary>
    /// ChargeBookItemInfo
    /// </summary>
    [Serializable]
    public class ChargeBookItemInfo
    {
        public string MasterID { get; set; }
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Unit { get; set; }
        public string Price { get; set; }
        public string Quantity { get; set; }
        public string Charges { get; set; }
        public string Remark { get; set; }
        public string Waiter_Code { get; set; }
        public string Waiter_Name { get; set; }
    }
}
