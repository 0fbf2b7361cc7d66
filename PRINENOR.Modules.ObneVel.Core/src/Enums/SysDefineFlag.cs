namespace PRINENOR.Modules.ObneVel.Core.Enums {
    /// <summary>
    /// 系统级的标志,一般用在是否等场合
    /// </summary>
    public enum SysDefineFlag {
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
