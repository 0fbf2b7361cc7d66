/*
 * Serializable record of one gift item with no behaviour; prices are decimal, the point cost is an
 * int, and type, code and flags travel as strings.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// GiftInfo
    /// </summary>
    [Serializable]
    public class GiftInfo
    {
        public int RID { get; set; }
        /// <summary>
        /// A string, not the GiftType enum, so storing a GiftType value here needs an explicit
        /// conversion.
        /// </summary>
        public string Item_Type { get; set; }
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Input_Code { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// Decimal keeps prices in base ten, so amounts such as 0.1 are held exactly.
        /// </summary>
        public decimal Purchase_Price { get; set; }
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Category_Code { get; set; }
        public int Cost_Points { get; set; }
        public string Item_Image { get; set; }
        /// <summary>
        /// A string flag, not bool, so its accepted values are set by whoever fills the object.
        /// </summary>
        public string Is_Auto_StockManage { get; set; }
        public string Remark { get; set; }
        public string Status { get; set; }
        public string Item_Desc { get; set; }
        public string Shop_Code { get; set; }
    }
}
