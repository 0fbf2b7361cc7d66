namespace PRINENOR.Modules.Membershop.Core.Enums.PointCard
{
    /// <summary>
    /// Starts at 1; an unset 0 names neither consumption type.
    /// </summary>
    public enum PointCardType
    {
        /// <summary>
        /// 随意消费
        /// </summary>
        FreeConsume=1,

        /// <summary>
        /// 额定消费
        /// </summary>
        FixedConsume=2
    }
}
