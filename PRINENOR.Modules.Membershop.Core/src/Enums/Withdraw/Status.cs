namespace PRINENOR.Modules.Membershop.Core.Enums.Withdraw
{
    /// <summary>
    /// 处理结果枚举
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// 新申请
        /// </summary>
        NewRequest=0,

        /// <summary>
        /// 已提现
        /// </summary>
        Approved=1,


        /// <summary>
        /// 拒绝提现
        /// </summary>
        Refused=2
    }
}
