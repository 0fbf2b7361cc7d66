namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// DEFAULT_SHOP_CODE and ZONGDIAN_CODE share the value "001", so a test against either one
    /// matches the same shop. GLOBAL_SHOP_CODE "000" is a separate value. All codes are strings and
    /// are compared as strings.
    /// </summary>
    public class GlobalVariables
    {
        /// <summary>
        /// 默认门店代码
        /// </summary>
        public const string DEFAULT_SHOP_CODE = "001";

        /// <summary>
        /// 全局门店代码
        /// </summary>
        public const string GLOBAL_SHOP_CODE = "000";

        #region 全局可使用门店

        /// <summary>
        /// 单店使用
        /// </summary>
        public const string BIZ_RANGE_LOCAL = "1";
        /// <summary>
        /// 全局使用
        /// </summary>
        public const string BIZ_RANGE_GLOBAL = "2";

        #endregion

        #region 特殊门店相关全局变量

        /// <summary>
        /// 总店代码
        /// </summary>
        public const string ZONGDIAN_CODE = "001";

        /// <summary>
        /// 总店名称
        /// </summary>
        public const string ZONGDIAN_NAME = "总店";

        #endregion
    }
}
