namespace PRINENOR.Modules.Membershop.Core.Enums.Withdraw
{
    public enum AccountType
    {
        /// <summary>
        /// 银行账户
        /// </summary>
        Bank = 1,

        /// <summary>
        /// 支付宝
        /// </summary>
        Zhifubao=2,

        /// <summary>
        /// Jumps from 2 to 9; codes 3 to 8 are unnamed.
        /// </summary>
        Cash=9
    }
}
