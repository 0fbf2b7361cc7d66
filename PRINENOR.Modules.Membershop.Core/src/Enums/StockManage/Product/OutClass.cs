namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product
{
    /// <summary>
    /// These are product stock-out codes. Code "01" here is a sale, while in the gift OutClass it
    /// is an exchange, so the class chosen decides the meaning of the code. This class also adds
    /// "15" and "16".
    /// </summary>
    public class OutClass
    {
        /// <summary>
        /// 01-销售出库
        /// </summary>
        public const string 销售出库_Code = "01";

        /// <summary>
        /// 02-返厂出库
        /// </summary>
        public const string 返厂出库_Code = "02";

        /// <summary>
        /// 03-报损出库
        /// </summary>
        public const string 报损出库_Code = "03";

        /// <summary>
        /// 04-盘亏出库
        /// </summary>
        public const string 盘亏出库_Code = "04";

        /// <summary>
        /// 05-赠送出库
        /// </summary>
        public const string 赠送出库_Code = "05";

        /// <summary>
        /// 06-调拨出库
        /// </summary>
        public const string 调拨出库_Code = "06";

        /// <summary>
        /// 07-回收出库
        /// </summary>
        public const string 回收出库_Code = "07";

        /// <summary>
        /// 08-领取出库
        /// </summary>
        public const string 领取出库_Code = "08";

        /// <summary>
        /// 15-办公出库
        /// </summary>
        public const string 办公出库_Code = "15";

        /// <summary>
        /// 16-更换出库
        /// </summary>
        public const string 更换出库_Code = "16";

        /// <summary>
        /// 99-其他出库
        /// </summary>
        public const string 其他出库_Code = "99";


        /// <summary>
        /// Only four reasons have a _Text constant.
        /// </summary>
        public const string 销售出库_Text = "销售出库";

        public const string 赠送出库_Text = "赠送出库";
        public const string 盘亏出库_Text = "盘亏出库";
        public const string 调拨出库_Text = "调拨出库";
    }
}
