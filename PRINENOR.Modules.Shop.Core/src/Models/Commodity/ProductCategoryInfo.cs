/*
 * Data holder for a node in the product category tree: Parent_ID links to the parent, and
 * Category_Path lists the chain of IDs.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 商品分类（表 va_Shop_ProductCategories）；Category_Path 形如 "|1|5|"
    /// </summary>
    [Serializable]
    public partial class ProductCategoryInfo
    {
        public int Category_ID { get; set; }
        public int Parent_ID { get; set; }
        public string Category_Name { get; set; }
        public string Category_Path { get; set; }
        public int Category_Level { get; set; }
        public int IsLastNode { get; set; }
        public int ProductType_ID { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
