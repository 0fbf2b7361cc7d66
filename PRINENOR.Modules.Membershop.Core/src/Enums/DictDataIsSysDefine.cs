namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 是否系统定义
    /// </summary>
    public enum DictDataIsSysDefine
    {
        /// <summary>
        /// 是
        /// </summary>
        Yes = 1,

        /// <summary>
        /// 否
        /// </summary>
        No = 0
    }
}
