/*
 * Holds one image of a product, tied to it by Product_ID. Is_Cover is a string flag, and
 * Upload_Date with the operator fields records the upload.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.Commodity
{
    /// <summary>
    /// 商品图片（Is_Cover 为 1 者是封面）
    /// </summary>
    [Serializable]
    public class ProductImageInfo
    {
        public int Image_ID { get; set; }
        public int Product_ID { get; set; }
        public string Product_Image { get; set; }
        public string Is_Cover { get; set; }
        public DateTime Upload_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
    }
}
