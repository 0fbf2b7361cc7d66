/*
 * Data holder for one uploaded product image, tied to its product by Product_ID.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Commodity
{
    /// <summary>
    /// 商品图片（表 va_Shop_Product_Images）；Is_Cover=1 的为封面（商品的 Product_Image1）
    /// </summary>
    [Serializable]
    public partial class ProductImageInfo
    {
        public int Image_ID { get; set; }
        public int Product_ID { get; set; }
        public string Product_Image { get; set; }
        /// <summary>
        /// This is a string flag, so a cover test compares with "1", not with a bool or a number.
        /// </summary>
        public string Is_Cover { get; set; }
        public DateTime Upload_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
    }
}
