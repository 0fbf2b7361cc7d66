using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 退单(服务)申请的凭证图片（表 va_Shop_OrderRefund_Images）；Image_URL 为文件名，
    /// 大图在 ResourceConfig.GetOrderRefundImagesRootFolder() 的 l/ 下，缩略图在 s/ 下
    /// </summary>
    [Serializable]
    public class OrderRefundImageInfo
    {
        public int RID { get; set; }
        public int Refund_ID { get; set; }
        public string Image_URL { get; set; }
        public string Is_Cover { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public DateTime Upload_Date { get; set; }
    }
}
