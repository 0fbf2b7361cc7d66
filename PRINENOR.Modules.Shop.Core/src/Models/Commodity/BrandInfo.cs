/*
 * Serializable data holder for a product brand, with name, logo, link, SEO text, ordering and
 * status fields.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 品牌（表 va_Shop_Brands）
    /// </summary>
    [Serializable]
    public partial class BrandInfo
    {
        public int Brand_ID { get; set; }
        public string Brand_Name { get; set; }
        public string Input_Code { get; set; }
        public string Brand_Logo { get; set; }
        public string Company_URL { get; set; }
        public string Brand_Desc { get; set; }
        public string SEO_Title { get; set; }
        public string SEO_Keywords { get; set; }
        public string SEO_Description { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
