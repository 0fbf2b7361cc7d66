/*
 * Appends a timestamped line to the package's own log file under /upgrade/logs; the path is
 * resolved through the current HTTP request, so a request must be in progress.
 */
using System;
using System.Web;
using PRINENOR.Utils;

namespace PRINENOR.FX.Upgrade.Core
{
    /// <summary>
    /// 升级包安装器
    /// </summary>
    public class PackageInstaller
    {
        /// <summary>
        /// 记录升级包的安装日志（/upgrade/logs/包名.log）
        /// </summary>
        public void Log(string packageName, string message)
        {
            string logFile = HttpContext.Current.Server.MapPath("/upgrade/logs/" + packageName + ".log");
            new TextLogHelper(logFile).WriteLog(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
        }
    }
}
