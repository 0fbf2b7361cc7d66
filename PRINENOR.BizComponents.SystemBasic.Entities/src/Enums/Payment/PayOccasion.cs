namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment
{
	#region PayOccasion
	/// <summary>
	/// 支付场合
	/// </summary>
	public class PayOccasion
    {
        /// <summary>
        /// 到店充值
        /// </summary>
        public const string WalletChargeInEntityShop = "01";

        /// <summary>
        /// 移动端到店充值
        /// </summary>
        public const string WalletChargeInEntityShop_Mobile = "0102";

        /// <summary>
        /// 到店消费
        /// </summary>
        public const string ConsumeInEntityShop = "02";

        /// <summary>
        /// 移动端到店消费
        /// </summary>
        public const string ConsumeInEntityShop_Mobile = "0202";

        /// <summary>
        /// 到店购卡
        /// </summary>
        public const string BuyPointCardInEntityShop = "03";


        /// <summary>
        /// 线上购卡
        /// </summary>
        public const string BuyPointCardOnline = "04";

        /// <summary>
        /// 线上账户充值
        /// </summary>
        public const string WalletChargeOnline = "08";

        /// <summary>
        /// 线上消费
        /// </summary>
        public const string ConsumeOnline = "10";


        /// <summary>
        /// 账户提款
        /// </summary>
        public const string MemberWithdraw = "50";
    }
	#endregion
}
