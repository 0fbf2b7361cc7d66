namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// Codes are zero-padded two-digit strings, so "1" will not match "01". The numbers are not
    /// contiguous, so no code can be found from another by counting.
    /// </summary>
    public class BizTransactionType
    {
        /// <summary>
        /// 钱包充值
        /// </summary>
        public const string WALLET_CHARGE = "01";

        /// <summary>
        /// 充次卡
        /// </summary>
        public const string POINTCARD_CHARGE = "02";

        /// <summary>
        /// 消费充值
        /// </summary>
        public const string CONSUME_CHARGE = "03";

        /// <summary>
        /// 充次赠送
        /// </summary>
        public const string CHARGEITEM_DONATE = "04";

        /// <summary>
        /// 赠送
        /// </summary>
        public const string GIFT_DONATE = "08";

        /// <summary>
        /// 兑换
        /// </summary>
        public const string GIFT_EXCHANGE = "09";

        /// <summary>
        /// 次数赠送
        /// </summary>
        public const string POINT_DONATE = "13";

        /// <summary>
        /// 代金券赠送
        /// </summary>
        public const string VOUCHER_DONATE = "14";

        /// <summary>
        /// 购物
        /// </summary>
        public const string GIFT_ORDER = "30";

        /// <summary>
        /// 钱包提现
        /// </summary>
        public const string WALLET_WITHDRAW = "90";
    }
}
