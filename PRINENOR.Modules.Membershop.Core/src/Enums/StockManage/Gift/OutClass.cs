namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift
{
    /// <summary>
    /// These are stored two-digit codes for gift stock-out reasons. Codes and their reasons are
    /// independent of the product OutClass, where "01" means a different reason.
    /// </summary>
    public class OutClass
    {
        /// <summary>
        /// 01-兑换出库
        /// </summary>
        public const string 兑换出库_Code = "01";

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
        /// 99-其他出库
        /// </summary>
        public const string 其他出库_Code = "99";


        /// <summary>
        /// Only four reasons carry a _Text constant. Display text for the rest must come from
        /// elsewhere.
        /// </summary>
        public const string 兑换出库_Text = "兑换出库";

        public const string 赠送出库_Text = "赠送出库";
        public const string 盘亏出库_Text = "盘亏出库";
        public const string 调拨出库_Text = "调拨出库";
    }
}
