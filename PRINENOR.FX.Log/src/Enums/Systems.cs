namespace PRINENOR.FX.Log.Enums
{
    /// <summary>
    /// 系统
    /// </summary>
    public class Systems
    {
        #region 系统名称
        /// <summary>
        /// 主系统
        /// </summary>
        public const string MAIN_SYSTEM_NAME = "主系统";
        #endregion
    }
}
