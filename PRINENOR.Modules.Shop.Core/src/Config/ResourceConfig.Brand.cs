using System;
using System.Web;

namespace PRINENOR.Modules.Shop.Core.Config
{
    public partial class ResourceConfig
    {
        /// <summary>
        /// 品牌LOGO目录
        /// </summary>
        public static string GetBrandRootFolder()
        {
            return "/shop/images/brand";
        }

        public static string GetBrandPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetBrandRootFolder());
        }
    }
}
