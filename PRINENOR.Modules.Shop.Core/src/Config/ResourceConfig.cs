/*
 * Holds the product image folders: a fixed virtual root and its disk path through the current
 * request's MapPath, plus disk-only folders for attribute images and the watermark image.
 */
using System;
using System.Web;

namespace PRINENOR.Modules.Shop.Core.Config
{
    /// <summary>
    /// 商城资源（上传文件）的存放目录：虚拟路径与物理路径
    /// </summary>
    public partial class ResourceConfig
    {
        /// <summary>
        /// 商品图片根目录（其下 s/、m/、l/ 三种尺寸）
        /// </summary>
        public static string GetProductRootFolder()
        {
            return "/shop/images/product";
        }

        public static string GetProductPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetProductRootFolder());
        }
    

        /// <summary>
        /// 商品属性图目录
        /// </summary>
        public static string GetProductImagePhyFolder_GM()
        {
            // Attribute images live in the gm subfolder of the product root, so they follow any
            // change to GetProductRootFolder.
            return HttpContext.Current.Server.MapPath(GetProductRootFolder() + "/gm");
        }

        /// <summary>
        /// 商品图片水印图的目录
        /// </summary>
        public static string GetProductWatermarkImagePhyFolder()
        {
            // The watermark path is written inline and does not follow the product root.
            return HttpContext.Current.Server.MapPath("/shop/images/watermark");
        }
    }
}
