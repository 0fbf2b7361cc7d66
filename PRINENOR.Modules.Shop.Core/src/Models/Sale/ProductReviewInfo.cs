/*
 * Holds one member review of a purchased item, linked to the order, the order line and the
 * product, with the star rating, the text, and the reviewer and moderator details.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 商品评论（表 va_Shop_ProductReviews）。状态：1-待审核 2-已发布 3-已关闭
    /// </summary>
    [Serializable]
    public class ProductReviewInfo
    {
        public int RID { get; set; }
        public int Order_ID { get; set; }
        public int Order_Item_ID { get; set; }
        public int Product_ID { get; set; }
        public string MemberID { get; set; }
        public string Member_Name { get; set; }
        public string Product_Image { get; set; }
        public string SKU_Content { get; set; }
        public int Product_Stars { get; set; }
        public string Reviewed_Content { get; set; }
        public DateTime Reviewed_Date { get; set; }
        public string Status { get; set; }
        public string Checker_Code { get; set; }
        public string Checker_Name { get; set; }
        /// <summary>
        /// Check_Date is a non-nullable DateTime, so a review that hasn't been checked holds
        /// DateTime.MinValue unless it is filled otherwise.
        /// </summary>
        public DateTime Check_Date { get; set; }
    }
}
