/*
 * Writes micropay log entries through TextLog into a folder per shop, so shop code "S01" logs
 * under weixinlogs/pay/MICROPAY/S01.
 */
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY.ClassLibrary
{
    /// <summary>
    /// 日志类：按门店分文件夹记录
    /// </summary>
    public class LogHelper
    {
        private static string logFolder = "weixinlogs/pay/MICROPAY";

        public static void Info(string shopCode, string keyPoint, string content)
        {
            TextLog logger = new TextLog(logFolder + "/" + shopCode);
            logger.Info(keyPoint, content);
        }
    }
}
