/*
 * Resolves the physical path of /upgrade/working through the current HTTP request; each package's
 * working folder sits beneath it.
 */
using System.Web;

namespace PRINENOR.FX.Upgrade.Core
{
    /// <summary>
    /// 升级包安装配置
    /// </summary>
    public class UpgradeConfig
    {
        /// <summary>
        /// 升级包安装时的工作目录（物理路径），每个升级包在其下有一个以包名命名的子目录
        /// </summary>
        public static string GetInstallWorkingPhyFolder()
        {
            return HttpContext.Current.Server.MapPath("/upgrade/working");
        }
    }
}
