/*
 * Holds one shop product row together with its SKU list and image list, as a serializable object
 * that other layers fill and read. Each SKUInfo in SKUList points back to the product through
 * Product_ID. Both list fields start as empty lists, so a new instance can be appended to straight
 * away.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 商品（表 va_Shop_Products）
    /// </summary>
    [Serializable]
    public partial class ProductInfo
    {
        /// <summary>
        /// Key of the product; SKUInfo.Product_ID, OrderItemInfo.Product_ID and the flash-sale
        /// ActivityInfo.Product_ID carry this same value.
        /// </summary>
        public int Product_ID { get; set; }
        public int ProductType_ID { get; set; }
        public int ProductCategory_ID { get; set; }
        public int Brand_ID { get; set; }
        public string Product_Code { get; set; }
        public string GoodsNo { get; set; }
        public string Product_Name { get; set; }
        public string Input_Code { get; set; }
        public string Unit { get; set; }
        public decimal Price { get; set; }
        public decimal Market_Price { get; set; }
        public int Order_Index { get; set; }
        public string Promotion_Image { get; set; }
        public string Product_ShortDesc { get; set; }
        public string Product_Desc { get; set; }
        public string SaleSupport_Desc { get; set; }
        public string Parameters_Desc { get; set; }
        public string PackingList_Desc { get; set; }
        public int Stars { get; set; }
        public int Min_Order_Count { get; set; }
        public int Stock_Count { get; set; }
        public decimal Weight { get; set; }
        /// <summary>
        /// Is_New, Is_Commend, Is_Hot and the other flags here are strings rather than bools, so
        /// callers compare them against stored code text.
        /// </summary>
        public string Is_New { get; set; }
        public string Is_Commend { get; set; }
        public string Is_Hot { get; set; }
        /// <summary>是否有规格（SKU）：1-有</summary>
        public string Is_Has_SKU { get; set; }
        public int Hit_Count { get; set; }
        public int Take_Count { get; set; }
        public int Order_Count { get; set; }
        public string Is_Support_Comment { get; set; }
        public int Comment_Count { get; set; }
        public int Haoping_Count { get; set; }
        public int Zhongping_Count { get; set; }
        public int Chaping_Count { get; set; }
        public int Share_Count { get; set; }
        /// <summary>主图（缩略图文件名）</summary>
        public string Product_Image1 { get; set; }
        public string SEO_Title { get; set; }
        public string SEO_Keywords { get; set; }
        public string SEO_Description { get; set; }
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        /// <summary>属性值ID串，形如 "|3|7|"（列表页按属性筛选）</summary>
        public string Attributes { get; set; }
        /// <summary>状态：1-未发布 2-已发布（上架） 3-已下架</summary>
        public string Status { get; set; }

        /// <summary>
        /// Starts as an empty list, so SKUs can be added at once; the setter takes any list,
        /// including null, and replaces the whole collection.
        /// </summary>
        private List<SKUInfo> _SKUList = new List<SKUInfo>();
        /// <summary>规格（SKU）列表</summary>
        public List<SKUInfo> SKUList { get { return _SKUList; } set { _SKUList = value; } }

        /// <summary>
        /// Same pattern as the SKU list: empty by default and replaced wholesale by the setter.
        /// </summary>
        private List<ProductImageInfo> _ImageList = new List<ProductImageInfo>();
        /// <summary>商品图片</summary>
        public List<ProductImageInfo> ImageList { get { return _ImageList; } set { _ImageList = value; } }
    }
}
