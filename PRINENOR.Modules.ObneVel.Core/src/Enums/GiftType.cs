namespace PRINENOR.Modules.ObneVel.Core.Enums {
    /// <summary>
    /// 礼品类型
    /// </summary>
    public enum GiftType {
        /// <summary>
        /// 服务类礼品
        /// </summary>
        ServiceItem = 1,
        /// <summary>
        /// 实物类礼品
        /// </summary>
        Product = 2
    }
}
