namespace PRINENOR.Modules.ObneVel.Core.Enums.GiftShop {
    /// <summary>
    /// 操作者类型枚举
    /// </summary>
    public enum OperatorType {
        /// <summary>
        /// 会员
        /// </summary>
        Member = 1,
        /// <summary>
        /// 店铺操作员
        /// </summary>
        ShopOperator = 2
    }
}
