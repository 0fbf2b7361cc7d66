namespace PRINENOR.Modules.Membershop.Core.Enums.StockManage
{
    /// <summary>
    /// The unfinished result is 0, so an unset field reads as not finished.
    /// </summary>
    public enum StocktakingResult
    {
        /// <summary>
        /// 盘点未完成
        /// </summary>
        Pandianweiwancheng = 0,

        /// <summary>
        /// 账实相符
        /// </summary>
        Zhangshixiangfu = 1,

        /// <summary>
        /// 账实不符
        /// </summary>
        Zhangshibufu = 2
    }
}
