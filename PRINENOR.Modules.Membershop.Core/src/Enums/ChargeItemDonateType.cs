namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// Same codes as the gift, point and voucher donate enums, so an int cast keeps the meaning.
    /// </summary>
    public enum ChargeItemDonateType
    {
        //赠送类型

        /// <summary>
        /// 免费赠送
        /// </summary>
        FreeDonate=1,

        /// <summary>
        /// 充值赠送
        /// </summary>
        ChargeDonate=2,

        /// <summary>
        /// 消费赠送
        /// </summary>
        ConsumeDonate=3



    }
}
