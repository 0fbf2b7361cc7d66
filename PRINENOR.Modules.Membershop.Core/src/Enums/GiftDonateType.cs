namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// Same codes as the charge-item, point and voucher donate enums.
    /// </summary>
    public enum GiftDonateType 
    {
        /// <summary>
        /// 免费赠送
        /// </summary>
        FreeDonate = 1,

        /// <summary>
        /// 充值赠送
        /// </summary>
        ChargeDonate = 2,

        /// <summary>
        /// 消费赠送
        /// </summary>
        ConsumeDonate = 3
    }
}
