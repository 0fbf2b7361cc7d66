/*
 * Reads the application's virtual and physical root paths from the current request, so both need
 * an active HttpContext.
 */
using System.Web;

namespace PRINENOR.Utils
{
    public partial class ContextHelper
    {
        /// <summary>
        /// 应用程序的虚拟根路径（如 "/"）。
        /// </summary>
        public string GetAppPath()
        {
            return HttpContext.Current.Request.ApplicationPath;
        }

        /// <summary>
        /// 应用程序根目录的物理路径。
        /// </summary>
        public string GetAppPhyPath()
        {
            return HttpContext.Current.Request.PhysicalApplicationPath;
        }
    }
}
