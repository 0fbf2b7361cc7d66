namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// Starts at 1, so an unset field holds 0, which names neither state.
    /// </summary>
    public enum ChargeGroupStatus
    {
        /// <summary>
        /// 启用
        /// </summary>
        Enabled=1,
        /// <summary>
        /// 停用
        /// </summary>
        Disabled=2
    }
}
