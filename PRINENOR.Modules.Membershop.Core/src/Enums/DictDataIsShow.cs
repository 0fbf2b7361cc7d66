namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// No is 0, so an unset field of this type reads as hidden.
    /// </summary>
    public enum DictDataIsShow
    {
        /// <summary>
        /// 显示
        /// </summary>
        Yes = 1,

        /// <summary>
        /// 隐藏
        /// </summary>
        No = 0
    }
}
