/*
 * Writes system log entries into separate debug, info and error subfolders under systemlogs,
 * creating a new TextLog for the matching folder on every call. Each call therefore maps the log
 * path again and needs whatever TextLog's constructor requires, including a current HTTP context.
 */
namespace PRINENOR.FX.Log
{
    /// <summary>
    /// 系统日志
    /// 存放在：App_Data/logs/systemlogs目录下
    /// </summary>
    public class SystemLog
    {
        /// <summary>
        /// 日志的存储目录
        /// </summary>
        private static string logFolder = "systemlogs";

        /// <summary>
        /// 调试信息
        /// 存放在：App_Data/logs/systemlogs/debug目录下
        /// </summary>
        /// <param name="content">要写入日志的信息内容</param>
        public static void Debug(string keyPoint, string content)
        {            
            // Yields "systemlogs/debug", a relative path with no leading or trailing slash, as
            // TextLog requires; it becomes systemlogs\debug under the mapped logs root.
            string debugFolder = logFolder + "/debug";
            TextLog textLog = new TextLog(debugFolder);
            textLog.Debug(keyPoint, content);
        }

        /// <summary>
        /// 消息信息
        /// 存放在：App_Data/logs/systemlogs/info目录下
        /// </summary>
        /// <param name="content">要写入日志的信息内容</param>
        public static void Info(string keyPoint, string content)
        {
            string infoFolder = logFolder + "/info";
            TextLog textLog = new TextLog(infoFolder);
            textLog.Info(keyPoint, content);
        }

        /// <summary>
        /// 错误信息
        /// 存放在：App_Data/logs/systemlogs/error目录下
        /// </summary>
        /// <param name="content">要写入日志的信息内容</param>
        public static void Error(string keyPoint, string content)
        {
            string errorFolder = logFolder + "/error";
            TextLog textLog = new TextLog(errorFolder);
            textLog.Error(keyPoint, content);
        }
    }
}
