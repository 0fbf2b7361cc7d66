namespace PRINENOR.Modules.ObneVel.Core.Enums {
    /// <summary>
    /// 礼品状态
    /// </summary>
    public enum GiftStatus {
        /// <summary>
        /// 启用
        /// </summary>
        Enabled = 1,
        /// <summary>
        /// 禁用
        /// </summary>
        Disabled = 2,
    }
}
