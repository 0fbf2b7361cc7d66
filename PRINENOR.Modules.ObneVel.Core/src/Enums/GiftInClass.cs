namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 赠品入库类型
    /// 01	初始入库	自动入库
    /// 02	采购入库	
    /// 03	撤单入库	自动入库
    /// 04	赠送入库	
    /// 05	盘盈入库	
    /// 06	校正入库	
    /// 99	其它入库	手动增加的入库
    /// </summary>
    public class GiftInClass
    {
        /// <summary>
        /// These codes match ChargeItemInClass code for code, but they belong to gift stock.
        /// </summary>
        public const string 初始入库_Code = "01";
        public const string 采购入库_Code = "02";
        public const string 撤单入库_Code = "03";
        public const string 赠送入库_Code = "04";
        public const string 盘盈入库_Code = "05";
        public const string 校正入库_Code = "06";
        public const string 其他入库_Code = "99";


        /// <summary>
        /// Display text is given only for 初始入库.
        /// </summary>
        public const string 初始入库_Text = "初始入库";
    }


    /// <summary>
    /// 赠品出库类型
    /// 01	兑换出库	自动出库
    /// 02	返厂出库	
    /// 03	报损出库	
    /// 04	盘亏出库	
    /// 05	赠送出库	
    /// 09	订购出库	自动出库
    /// 99	其它出库	手动增加的出库类型
    /// </summary>
    public class GiftOutClass
    {
        /// <summary>
        /// These codes differ from ChargeItemOutClass: 01 here is 兑换出库 rather than 销售出库, and 09 is
        /// an extra code.
        /// </summary>
        public const string 兑换出库_Code = "01";
        public const string 返厂出库_Code = "02";
        public const string 报损出库_Code = "03";
        public const string 盘亏出库_Code = "04";
        public const string 赠送出库_Code = "05";
        /// <summary>
        /// 09 is used for 订购出库 and leaves a gap after 05.
        /// </summary>
        public const string 订购出库_Code = "09";
        public const string 其他出库_Code = "99";


        /// <summary>
        /// Display text is given only for the automatic kinds and 赠送出库.
        /// </summary>
        public const string 兑换出库_Text = "兑换出库";
        public const string 赠送出库_Text = "赠送出库";
        public const string 订购出库_Text = "订购出库";
    }
}
