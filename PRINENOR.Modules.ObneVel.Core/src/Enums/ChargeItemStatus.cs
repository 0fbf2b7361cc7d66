namespace PRINENOR.Modules.ObneVel.Core.Enums {
    /// <summary>
    /// 收费项目状态
    /// </summary>
    public enum ChargeItemStatus {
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
