namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage.Product
{
    /// <summary>
    /// These are product stock-in codes. They share 01-08 and 99 with the gift InClass and add
    /// "16", so a code alone does not tell which class it came from.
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
        /// 16-更换入库
        /// </summary>
        public const string 更换入库_Code = "16";

        /// <summary>
        /// 99-其他入库
        /// </summary>
        public const string 其他入库_Code = "99";


        /// <summary>
        /// Only four reasons have a _Text constant.
        /// </summary>
        public const string 初始入库_Text = "初始入库";
        public const string 撤单入库_Text = "撤单入库";
        public const string 盘盈入库_Text = "盘盈䵥库";
        public const string 调拨入库_Text = "调拨入库";
    }
}
