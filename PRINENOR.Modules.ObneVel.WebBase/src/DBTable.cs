/*
 * Holds the column names that the gift list pages use to build their query conditions and sort
 * columns. There are three groups: the stock view joined to the gift dictionary, the gift
 * dictionary itself, and the gift category dictionary. Each constant's value is exactly its own
 * name, so a constant can be put straight into SQL text as a column name.
 */
namespace PRINENOR.Modules.ObneVel.WebBase
{
    /// <summary>
    /// 礼品（商品）库存、字典、分类表的字段名，供列表页拼查询条件和排序列。
    /// </summary>
    public static class DBTable
    {
        /// <summary>
        /// 库存表 va_Gift_Stock，列表读它与礼品字典相连的结果：库存的 RID、门店为 Stock_ID、Stock_Shop_Code
        /// </summary>
        public static class Gift_Stock
        {
            /// <summary>
            /// In the stock join result, the stock row's key is RID, its own id is Stock_ID, and
            /// its shop is Stock_Shop_Code. The item columns come from the dictionary side.
            /// </summary>
            public static class Field
            {
                public const string RID = "RID";
                public const string Stock_ID = "Stock_ID";
                public const string Stock_Shop_Code = "Stock_Shop_Code";
                public const string Item_Code = "Item_Code";
                public const string Item_Name = "Item_Name";
                public const string Item_Type = "Item_Type";
                public const string Input_Code = "Input_Code";
                public const string Unit = "Unit";
                public const string Purchase_Price = "Purchase_Price";
                public const string Stock_Count = "Stock_Count";
            }
        }

        /// <summary>
        /// 礼品字典表 va_Gift_Dict
        /// </summary>
        public static class Gift_Dict
        {
            public static class Field
            {
                /// <summary>
                /// Within the dictionary table, the key is RID and the shop is Shop_Code. The stock
                /// join names its shop column differently.
                /// </summary>
                public const string RID = "RID";
                public const string Shop_Code = "Shop_Code";
                public const string Item_Code = "Item_Code";
                public const string Item_Name = "Item_Name";
                public const string Input_Code = "Input_Code";
                public const string Unit = "Unit";
                public const string Purchase_Price = "Purchase_Price";
            }
        }

        /// <summary>
        /// 礼品分类表 va_Gift_Category_Dict
        /// </summary>
        public static class Gift_Category_Dict
        {
            public static class Field
            {
                /// <summary>
                /// Only the category code is exposed here. A list page can filter by category with
                /// it.
                /// </summary>
                public const string Category_Code = "Category_Code";
            }
        }
    }
}
