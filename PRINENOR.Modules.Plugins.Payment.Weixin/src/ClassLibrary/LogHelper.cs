/*
 * Writes debug, info and error entries to text logs, all under the single folder
 * weixinlogs/pay/COMMON. Each call creates a new TextLog for that folder and passes keyPoint and
 * content through unchanged, so no logger state is kept between calls.
 */
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary
{
    /// <summary>
    /// 日志
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// 日志文件目录
        /// </summary>
        static string logFolder = @"weixinlogs/pay/COMMON";

        public static void Debug(string keyPoint, string content)
        {
            TextLog log = new TextLog(logFolder);
            log.Debug(keyPoint, content);
        }

        public static void Info(string keyPoint, string content)
        {
            TextLog log = new TextLog(logFolder);
            log.Info(keyPoint, content);
        }

        public static void Error(string keyPoint, string content)
        {
            TextLog log = new TextLog(logFolder);
            log.Error(keyPoint, content);
        }
    }//Class_End
}
