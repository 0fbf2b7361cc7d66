namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class Voucher
    {
        /// <summary>
        /// 会员优惠券的使用标记
        /// </summary>
        public enum VoucherUsingFlag
        {
            /// <summary>
            /// 未用
            /// </summary>
            NoUse = 0,
            /// <summary>
            /// 已用
            /// </summary>
            Used = 1
        }


    }
}
