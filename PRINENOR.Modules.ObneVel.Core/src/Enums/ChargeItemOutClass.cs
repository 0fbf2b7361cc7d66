/*
 * Defines the outbound type codes as two-digit string constants, "01" to "05" plus "99". They
 * compare as text, so "1" does not equal "01".
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 充值商品出库类型
    /// =======================
    /// 01	销售出库	自动出库
    /// 02	返厂出库	
    /// 03	报损出库	
    /// 04	盘亏出库	
    /// 05	赠送出库	
    /// 99	其它出库	手动增加的出库类型
    /// </summary>
    public class ChargeItemOutClass
    {
        public const string 销售出库_Code = "01";
        public const string 返厂出库_Code = "02";
        public const string 报损出库_Code = "03";
        public const string 盘亏出库_Code = "04";
        public const string 赠送出库_Code = "05";
        public const string 其他出库_Code = "99";


        /// <summary>
        /// Only the 销售 and 赠送 codes have a text constant in this class.
        /// </summary>
        public const string 销售出库_Text = "销售出库";
        public const string 赠送出库_Text = "赠送出库";
    }
}
