namespace PRINENOR.BizComponents.CommonEntities.Enums.BasicData
{
    /// <summary>
    /// 操作者类型
    /// </summary>
    public enum OperatorType
    {
        /// <summary>
        /// 会员
        /// </summary>
        Member = 1,
        /// <summary>
        /// 店铺操作员
        /// </summary>
        Shop = 2,
    }
}
