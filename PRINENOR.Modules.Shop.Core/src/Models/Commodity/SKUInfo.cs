/*
 * Holds one sellable variant of a product: its own key, the product it belongs to, the combination
 * of value IDs, a readable label, and its stock, price and weight.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 商品规格（SKU，表 va_Shop_Product_SKUs）
    /// </summary>
    [Serializable]
    public partial class SKUInfo
    {
        public string SKU_ID { get; set; }
        public int Product_ID { get; set; }
        /// <summary>SKU值（规格值ID之间用 "_" 分隔）</summary>
        public string SKU { get; set; }
        /// <summary>SKU内容（如：颜色:红色;尺码:XL）</summary>
        public string SKU_Content { get; set; }
        public decimal Stock { get; set; }
        public decimal Sale_Price { get; set; }
        public decimal Weight { get; set; }
    }
}
