/*
 * Static logging entry points that write debug, business and error entries under the logFolder
 * folder. Each call builds a fresh TextLog for that folder and forwards keyPoint and content to
 * it. No log object is kept between calls.
 */
namespace PRINENOR.Modules.Payonline.Core
{
    public class LogHelper
    {
        /// <summary>
        /// Passed to every TextLog constructor, so changing it moves all three log levels together.
        /// </summary>
        private static string logFolder = "paylogs";
        
        /// <summary>
        /// DEBUG日志记录
        /// </summary>
        public static void Debug(string keyPoint, string content)
        {
            PRINENOR.FX.Log.TextLog textLog = new PRINENOR.FX.Log.TextLog(logFolder);
            textLog.Debug(keyPoint,content);
        }

        /// <summary>
        /// 业务日志记录
        /// </summary>
        public static void Info(string keyPoint, string content)
        {
            PRINENOR.FX.Log.TextLog textLog = new PRINENOR.FX.Log.TextLog(logFolder);
            textLog.Info(keyPoint, content);
        }

        /// <summary>
        /// 错误日志记录
        /// </summary>
        public static void Error(string keyPoint, string content)
        {
            PRINENOR.FX.Log.TextLog textLog = new PRINENOR.FX.Log.TextLog(logFolder);
            textLog.Error(keyPoint, content);
        }
    }
}
