namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Gift
{
    /// <summary>
    /// These are stored two-digit codes for gift stock-in reasons. The codes are strings and not
    /// enum values, so they are compared as text, and "1" does not equal "01".
    /// </summary>
    public class InClass
    {
        /// <summary>
        /// 01-初始入库
        /// </summary>
        public const string 初始入库_Code = "01";

        /// <summary>
        /// 02-采购入库
        /// </summary>
        public const string 采购入库_Code = "02";

        /// <summary>
        /// 03-撤单入库
        /// </summary>
        public const string 撤单入库_Code = "03";

        /// <summary>
        /// 04-盘盈入库
        /// </summary>
        public const string 盘盈入库_Code = "04";

        /// <summary>
        /// 05-赠送入库
        /// </summary>
        public const string 赠送入库_Code = "05";

        /// <summary>
        /// 06-调拨入库
        /// </summary>
        public const string 调拨入库_Code = "06";

        /// <summary>
        /// 07-回收入库
        /// </summary>
        public const string 回收入库_Code = "07";

        /// <summary>
        /// 08-退还入库
        /// </summary>
        public const string 退还入库_Code = "08";

        /// <summary>
        /// 99-其他入库
        /// </summary>
        public const string 其他入库_Code = "99";


        /// <summary>
        /// Only four reasons have a _Text constant. The others have no display constant in this
        /// class.
        /// </summary>
        public const string 初始入库_Text = "初始入库";
        public const string 撤单入库_Text = "撤单入库";
        public const string 盘盈入库_Text = "盘盈䵥库";
        public const string 调拨入库_Text = "调拨入库";
    }
}
