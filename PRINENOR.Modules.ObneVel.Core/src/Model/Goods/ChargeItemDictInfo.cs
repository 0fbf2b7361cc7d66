/*
 * Holds the dictionary entry of one charge item for a shop: prices, commission, stock limits,
 * member discount and price, and counters for orders, comments, shares and ratings. It is a plain
 * serializable record, and nothing here computes or checks any of its values.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.Goods
{
    /// <summary>
    /// ChargeItemDictInfo
    /// </summary>
    [Serializable]
    public class ChargeItemDictInfo
    {
        public string Item_Code { get; set; }
        public string Item_Name { get; set; }
        public string Shop_Code { get; set; }
        public string Item_Type { get; set; }
        public int RID { get; set; }
        public string Input_Code { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal Purchase_Price { get; set; }
        /// <summary>
        /// Like every DateTime field here, Create_Date holds DateTime.MinValue until it is set.
        /// </summary>
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Category_Code { get; set; }
        public string Commision_Type { get; set; }
        public decimal Commision_XS { get; set; }
        public string Is_Support_SaleStrategy { get; set; }
        public string Is_SysDefine { get; set; }
        public string Is_Auto_StockManage { get; set; }
        /// <summary>
        /// Nothing in this class keeps Min_Level_Number at or below Max_Level_Number.
        /// </summary>
        public decimal Min_Level_Number { get; set; }
        public decimal Max_Level_Number { get; set; }
        public string Remark { get; set; }
        public decimal Member_Discount { get; set; }
        public string Status { get; set; }
        public string Item_Desc { get; set; }
        /// <summary>
        /// Stars is a byte, so it holds only 0 to 255 and defaults to 0.
        /// </summary>
        public byte Stars { get; set; }
        public int Order_Count { get; set; }
        public int Comment_Count { get; set; }
        public int Share_Count { get; set; }
        public string Is_Support_Comment { get; set; }
        public decimal Member_Price { get; set; }
        public int Haoping_Count { get; set; }
        public int Chaping_Count { get; set; }
        public string Level_Code { get; set; }
    }
}
