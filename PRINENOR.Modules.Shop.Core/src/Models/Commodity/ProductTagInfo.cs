/*
 * Holds one product tag as an integer key plus its name.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 商品标签（表 va_Shop_ProductTags），标签下的商品在 va_Shop_ProductTag_Products
    /// </summary>
    [Serializable]
    public partial class ProductTagInfo
    {
        public int Tag_ID { get; set; }
        public string Tag_Name { get; set; }
    }
}
