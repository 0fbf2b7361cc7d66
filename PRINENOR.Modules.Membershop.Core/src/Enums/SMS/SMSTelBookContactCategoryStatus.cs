namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// Starts at 1; an unset 0 is neither enabled nor disabled.
    /// </summary>
    public enum SMSTelBookContactCategoryStatus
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
