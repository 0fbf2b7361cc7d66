namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 充值商品入库类型
    /// 01	初始入库	自动入库
    /// 02	采购入库	
    /// 03	撤单入库	自动入库
    /// 04	赠送入库	
    /// 05	盘盈入库	
    /// 06	校正入库	
    /// 99	其它入库	手动增加的入库
    /// </summary>
    public class ChargeItemInClass
    {
        /// <summary>
        /// The codes are two-digit strings, so "01" and "1" are different values when compared as
        /// strings.
        /// </summary>
        public const string 初始入库_Code = "01";
        public const string 采购入库_Code = "02";
        public const string 撤单入库_Code = "03";
        public const string 赠送入库_Code = "04";
        public const string 盘盈入库_Code = "05";
        public const string 校正入库_Code = "06";
        /// <summary>
        /// 99 is kept apart from the 01–06 sequence, so new fixed codes can go in between.
        /// </summary>
        public const string 其他入库_Code = "99";


        /// <summary>
        /// Display text is given only for the two automatic kinds, 初始入库 and 撤单入库.
        /// </summary>
        public const string 初始入库_Text = "初始入库";
        public const string 撤单入库_Text = "撤单入库";
    }
}
