namespace PRINENOR.Modules.ObneVel.Core.Enums {
    /// <summary>
    /// 支付方式
    /// </summary>
    public enum PayType {
        /// <summary>
        /// 储值卡支付
        /// </summary>
        PointCard =1,
        /// <summary>
        /// 钱包支付
        /// </summary>
        Wallet = 2,
        /// <summary>
        /// 现金支付
        /// </summary>
        Cash = 3,
        /// <summary>
        /// 万事达卡支付
        /// </summary>
        MasterCard = 5,
        /// <summary>
        /// 借记卡支付
        /// </summary>
        DebitCard = 6,
        /// <summary>
        /// 支付宝扫码
        /// </summary>
        Zhifubao = 7,
        /// <summary>
        /// 微信扫码
        /// </summary>
        Weixin = 8,
        /// <summary>
        /// 代金券支付
        /// </summary>
        Voucher = 10 ,
        
        /// <summary>
        ///专项积分
        /// </summary>
        Point = 20,
        /// <summary>
        /// 通用积分
        /// </summary>
        NormalPoint = 90,

        /// <summary>
        /// 欠费记账
        /// </summary>
        Qianfeijizhang = 98,

        /// <summary>
        /// 其他支付
        /// </summary>
        Other = 99
        
    }
}
