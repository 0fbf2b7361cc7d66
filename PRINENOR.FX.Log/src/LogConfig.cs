namespace PRINENOR.FX.Log
{
    /// <summary>
    /// 日志的配置项
    /// </summary>
    internal class LogConfig
    {
        /// <summary>
        /// 日志级别 : 1=ERROR,2=INFO,3=DEBUG【级别越低，记录的数量越少】
        /// </summary>
        public const int LOG_LEVEL = 3;
    }
}
