/*
 * One detail line of a stock bill, held in the Items list of the bill classes, which copy their
 * lines through Clone.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// BillItemInfo
    /// </summary>
    [Serializable]
    public class BillItemInfo
    {
        public string Item_Name { get; set; }
        public string Item_Code { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        public int RID { get; set; }
        public int MasterID { get; set; }
        public string Item_Type { get; set; }
        public string Item_Category { get; set; }
        public string Input_Code { get; set; }

        public BillItemInfo Clone()
        {
            // A shallow copy is enough because every field is a string or a value type, so the
            // copy shares nothing that can be changed in place.
            return (BillItemInfo)MemberwiseClone();
        }
    }
}
