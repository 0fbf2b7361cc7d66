/*
 * Gives web-relative and physical paths for brand logos and for temporary product image uploads.
 * The physical paths go through HttpContext.Current, so they work only while a request is being
 * handled.
 */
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

        /// <summary>
        /// 商品图片上传的临时目录（043 WebuploaderSample1）
        /// </summary>
        public static string GetProductTempPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetProductRootFolder() + "/temp");
        }
    }
}
