namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 钱包充值
    /// </summary>
    public class WalletCharge
    {
        /// <summary>
        /// 充值类型
        /// </summary>
        public enum ChargeType : int
        {
            /// <summary>
            /// 店内充值
            /// </summary>
            ChargeByOperator = 1,

            /// <summary>
            /// 在线充值
            /// </summary>
            ChargeByPayOnline = 2,
        }
    }
}
