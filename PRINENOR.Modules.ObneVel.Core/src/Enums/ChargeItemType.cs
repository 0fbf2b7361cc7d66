namespace PRINENOR.Modules.ObneVel.Core.Enums {
    /// <summary>
    /// 收费项目类型
    /// </summary>
    public enum ChargeItemType {
        /// <summary>
        /// 服务类收费项目
        /// </summary>
        ServiceItem = 1,
        /// <summary>
        /// 产品类收费项目
        /// </summary>
        Product = 2
    }
}
