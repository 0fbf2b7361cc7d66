namespace PRINENOR.Modules.Membershop.Core.Enums.Transaction
{
    /// <summary>
    /// These are stored two-digit transaction type codes kept as strings. Codes that are not listed
    /// are simply absent from this class.
    /// </summary>
    public class BizTransactionType
    {
        /// <summary>
        /// 01-储值卡充值
        /// </summary>
        public const string WALLET_CHARGE = "01";

        /// <summary>
        /// 02-积分卡充值（售卡）
        /// </summary>
        public const string POINTCARD_CHARGE = "02";

        /// <summary>
        /// 03-消费充值冲正时冲账
        /// </summary>
        public const string CONSUME_CHARGE = "03";

        /// <summary>
        /// 04-根据充值项自动赠送，与充值同行存储
        /// </summary>
        public const string CHARGEITEM_DONATE = "04";

        /// <summary>
        /// 08-赠送时加积分同行存储
        /// </summary>
        public const string GIFT_DONATE = "08";

        /// <summary>
        /// 09-兑换时扣积分同行存储
        /// </summary>
        public const string GIFT_EXCHANGE = "09";

        /// <summary>
        /// 13-单独积分赠送
        /// </summary>
        public const string POINT_DONATE = "13";

        /// <summary>
        /// 14-单独代金券赠送
        /// </summary>
        public const string VOUCHER_DONATE = "14";

        /// <summary>
        /// 30-礼品转销售单
        /// </summary>
        public const string GIFT_ORDER = "30";

        /// <summary>
        /// 90-余额提现（钱包提现）
        /// </summary>
        public const string WALLET_WITHDRAW = "90";
    }
}
