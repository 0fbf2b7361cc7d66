/*
 * Maps the shop's advert, advert background, advert zone and article watermark image folders to
 * fixed site-relative paths. Each physical getter passes its virtual twin to the current request's
 * Server.MapPath, so changing one virtual path moves both. These getters need a live HTTP request,
 * because HttpContext.Current is null outside one.
 */
using System;
using System.Web;

namespace PRINENOR.Modules.Shop.Core.Config
{
    public partial class ResourceConfig
    {
        /// <summary>
        /// 广告图片、广告背景图、广告区域图片的目录
        /// </summary>
        public static string GetAdRootFolder()
        {
            return "/shop/images/ad";
        }

        public static string GetAdPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetAdRootFolder());
        }

        public static string GetAdBgImageRootFolder()
        {
            return "/shop/images/ad/bg";
        }

        public static string GetAdBgImagePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetAdBgImageRootFolder());
        }

        public static string GetAdZoneRootFolder()
        {
            return "/shop/images/adzone";
        }

        public static string GetAdZonePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetAdZoneRootFolder());
        }

        /// <summary>
        /// 文章图片水印图的目录
        /// </summary>
        public static string GetArticleWatermarkImagePhyFolder()
        {
            // The article watermark folder has only a physical getter; its virtual path is written
            // inline here and follows none of the other folders.
            return HttpContext.Current.Server.MapPath("/shop/images/watermark/article");
        }
    }
}
