/*
 * Static wrappers that write Debug, Info and Error entries through a new TextLog on every call,
 * all under one fixed folder shared by this payment plugin's pages and SDK classes.
 */
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary
{
    /// <summary>
    /// 日志
    /// </summary>
    public class LogHelper
    {
        private static string logFolder = "zhifubaologs/pay/WAP";

        public static void Debug(string keyPoint, string content) { new TextLog(logFolder).Debug(keyPoint, content); }

        public static void Info(string keyPoint, string content) { new TextLog(logFolder).Info(keyPoint, content); }

        public static void Error(string keyPoint, string content) { new TextLog(logFolder).Error(keyPoint, content); }
    }
}
