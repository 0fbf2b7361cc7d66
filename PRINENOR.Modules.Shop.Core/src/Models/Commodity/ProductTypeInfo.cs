/*
 * Describes a product type with the brand IDs allowed for it and its attributes, and each
 * attribute owns its list of values. The nesting runs from the type to AttributeInfo to
 * AttributeValueInfo, tied together by ProductType_ID and Attribute_ID. Every list starts empty,
 * so a type can be built up by appending.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 商品类型（表 va_Shop_ProductTypes）；关联的品牌在 va_Shop_ProductType_Brands
    /// </summary>
    [Serializable]
    public partial class ProductTypeInfo
    {
        public int Type_ID { get; set; }
        public string Type_Name { get; set; }
        public string Status { get; set; }

        /// <summary>
        /// Holds plain brand keys, not brand objects; the list does nothing to stop duplicates.
        /// </summary>
        private List<int> _BrandIDs = new List<int>();
        public List<int> BrandIDs { get { return _BrandIDs; } set { _BrandIDs = value; } }

        private List<AttributeInfo> _Attributes = new List<AttributeInfo>();
        /// <summary>属性与规格（UsageMode：1-属性 2-规格）</summary>
        public List<AttributeInfo> Attributes { get { return _Attributes; } set { _Attributes = value; } }
    }

    /// <summary>
    /// 商品类型的属性或规格（表 va_Shop_ProductType_Attributes）。
    /// UsageMode：1-属性（列表页按其筛选） 2-规格（商品的SKU由规格值组合）；
    /// Value_Type：1-单选 2-多选 3-文本
    /// </summary>
    [Serializable]
    public partial class AttributeInfo
    {
        public int Attribute_ID { get; set; }
        public int ProductType_ID { get; set; }
        public string Attribute_Name { get; set; }
        /// <summary>
        /// UsageMode and Value_Type hold code strings, so callers compare text, not numbers.
        /// </summary>
        public string UsageMode { get; set; }
        public string Value_Type { get; set; }
        public int Order_Index { get; set; }

        private List<AttributeValueInfo> _Values = new List<AttributeValueInfo>();
        public List<AttributeValueInfo> Values { get { return _Values; } set { _Values = value; } }
    }

    /// <summary>
    /// 属性（规格）值（表 va_Shop_ProductType_AttributeValues）
    /// </summary>
    [Serializable]
    public partial class AttributeValueInfo
    {
        /// <summary>
        /// Value_ID is the number that appears inside the SKUInfo.SKU and ProductInfo.Attributes
        /// strings.
        /// </summary>
        public int Value_ID { get; set; }
        public int Attribute_ID { get; set; }
        public string Value_Text { get; set; }
        public int Order_Index { get; set; }
    }
}
