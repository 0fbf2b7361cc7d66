/*
 * Writes debug, info and error entries through TextLog into the weixinlogs/pay/NATIVE folder.
 */
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary
{
    public class LogHelper
    {

        private static string logFolder = "weixinlogs/pay/NATIVE";

        public static void Debug(string keyPoint, string content)
        {
            // A new TextLog is built on every call, so no logger state is kept between calls here.
            TextLog textLog = new TextLog(logFolder);
            textLog.Debug(keyPoint, content);
        }
        public static void Info(string keyPoint, string content)
        {
            TextLog textLog = new TextLog(logFolder);
            textLog.Info(keyPoint, content);
        }
        public static void Error(string keyPoint, string content)
        {
            TextLog textLog = new TextLog(logFolder);
            textLog.Error(keyPoint, content);
        }
    }
}
