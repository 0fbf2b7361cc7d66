/*
 * Adds the refund request's member-side columns: refund type, quantity, refund path, dates, and
 * the courier and tracking data for the return shipment, along with the requested items and proof
 * images.
 */
using System;
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 退单(服务)申请：会员中心提交、修改、寄回商品与后台审核、收货、退款所用的列，以及退单的商品与图片
    /// </summary>
    public partial class OrderRefundInfo
    {
        /// <summary>退单类型：1-仅退款 2-退货退款</summary>
        public string Refund_Type { get; set; }
        /// <summary>
        /// Refund_Quantity is a string here while OrderRefundItemInfo.Quantity is decimal, so item
        /// totals need converting before they can be compared with it.
        /// </summary>
        public string Refund_Quantity { get; set; }
        /// <summary>退款途径：1-退到会员账户 2-原路退回（支付平台） 9-其它</summary>
        public string Refund_Path { get; set; }
        public DateTime Refund_Post_Date { get; set; }
        public DateTime Refund_Finish_Date { get; set; }
        public string Express_Company_Code { get; set; }
        public string Express_Company_Name { get; set; }
        public string Express_TrackingNo { get; set; }
        public string Is_Shipped { get; set; }
        public DateTime Shipped_Date { get; set; }

        /// <summary>
        /// Both lists start empty; each OrderRefundItemInfo links back to the request through
        /// Refund_ID.
        /// </summary>
        private List<OrderRefundItemInfo> _Items = new List<OrderRefundItemInfo>();
        /// <summary>退单的商品</summary>
        public List<OrderRefundItemInfo> Items { get { return _Items; } set { _Items = value; } }

        private List<OrderRefundImageInfo> _Images = new List<OrderRefundImageInfo>();
        /// <summary>会员上传的凭证图片</summary>
        public List<OrderRefundImageInfo> Images { get { return _Images; } set { _Images = value; } }
    }
}
