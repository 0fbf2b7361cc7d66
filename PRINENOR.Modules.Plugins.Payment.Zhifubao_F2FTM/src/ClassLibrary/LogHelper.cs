/*
 * Writes Zhifubao F2FTM payment logs through TextLog into one folder per shop: shop S01 logs to
 * zhifubaologs/pay/F2FTM/S01.
 */
using PRINENOR.FX.Log;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary
{
    /// <summary>
    /// 日志：按门店分文件夹记录
    /// </summary>
    public class LogHelper
    {
        private static string logFolder = "zhifubaologs/pay/F2FTM";

        public static void Info(string shopCode, string keyPoint, string content)
        {
            new TextLog(logFolder + "/" + shopCode).Info(keyPoint, content);
        }
    }
}
