/*
 * Maps every portal resource kind to a fixed virtual folder and to the physical path of that
 * folder. Each physical getter passes its virtual path through Phy, which asks the current
 * request's Server.MapPath to resolve it under the web application. Several folders are nested:
 * the product temp and watermark folders, for instance, sit inside the product folder next to its
 * s, m and l subfolders.
 */
using System.Web;

namespace PRINENOR.Modules.Portal.Core.Config
{
    /// <summary>
    /// 门户资源配置：各类图片、附件的虚拟根目录及其物理根目录（物理目录由 Server.MapPath 得到，须在请求中调用）
    /// </summary>
    public class ResourceConfig
    {
        /// <summary>
        /// Outside a request HttpContext.Current is null, so calling this from a background thread
        /// or at startup throws NullReferenceException.
        /// </summary>
        private static string Phy(string virtualFolder)
        {
            return HttpContext.Current.Server.MapPath(virtualFolder);
        }

        /// <summary>文章图片虚拟根目录（其下 s、m、l 三种尺寸）</summary>
        public static string GetArticleImagesRootFolder() { return "/resources/portal/article/images"; }
        /// <summary>
        /// Callers append the size subfolder to this root, e.g. Path.Combine(root, "m").
        /// </summary>
        public static string GetArticleImagesPhyRootFolder() { return Phy(GetArticleImagesRootFolder()); }

        /// <summary>文章附件虚拟根目录</summary>
        public static string GetArticleAttachmentsRootFolder() { return "/resources/portal/article/attachments"; }
        public static string GetArticleAttachmetsPhyRootFolder() { return Phy(GetArticleAttachmentsRootFolder()); }

        /// <summary>文章图片水印图片目录</summary>
        public static string GetArticleWatermarkImageFolder() { return "/resources/portal/article/watermark"; }
        public static string GetArticleWatermarkImagePhyFolder() { return Phy(GetArticleWatermarkImageFolder()); }

        /// <summary>广告图片虚拟根目录</summary>
        public static string GetAdRootFolder() { return "/resources/portal/ad"; }
        /// <summary>
        /// The background image folder is nested inside this one, under bg.
        /// </summary>
        public static string GetAdPhyRootFolder() { return Phy(GetAdRootFolder()); }

        /// <summary>广告背景图片虚拟根目录</summary>
        public static string GetAdBgImageRootFolder() { return "/resources/portal/ad/bg"; }
        public static string GetAdBgImagePhyRootFolder() { return Phy(GetAdBgImageRootFolder()); }

        /// <summary>广告位图片虚拟根目录</summary>
        public static string GetAdZoneRootFolder() { return "/resources/portal/adzone"; }
        public static string GetAdZonePhyRootFolder() { return Phy(GetAdZoneRootFolder()); }

        /// <summary>友情链接图片虚拟根目录</summary>
        public static string GetFriendlinkRootFolder() { return "/resources/portal/friendlink"; }
        public static string GetFriendlinkPhyRootFolder() { return Phy(GetFriendlinkRootFolder()); }

        /// <summary>教师（团队成员）照片虚拟根目录</summary>
        public static string GetTeacherRootFolder() { return "/resources/portal/teacher"; }
        public static string GetTeacherPhyRootFolder() { return Phy(GetTeacherRootFolder()); }

        /// <summary>商品图片虚拟根目录（其下 s、m、l 三种尺寸）</summary>
        public static string GetProductRootFolder() { return "/resources/portal/product"; }
        /// <summary>
        /// Product images are copied into the s, m, l and src subfolders of this folder.
        /// </summary>
        public static string GetProductPhyRootFolder() { return Phy(GetProductRootFolder()); }

        /// <summary>商品图片上传的临时目录（上传后、保存到商品前）</summary>
        public static string GetProductTempRootFolder() { return "/resources/portal/product/temp"; }
        /// <summary>
        /// Uploads wait here under the same size subfolders until AddImages moves them into the
        /// product folder.
        /// </summary>
        public static string GetProductTempPhyRootFolder() { return Phy(GetProductTempRootFolder()); }

        /// <summary>商品图片水印图片目录</summary>
        public static string GetProductWatermarkImageFolder() { return "/resources/portal/product/watermark"; }
        /// <summary>
        /// Lies inside the product folder, beside the temp and size subfolders.
        /// </summary>
        public static string GetProductWatermarkImagePhyFolder() { return Phy(GetProductWatermarkImageFolder()); }

        /// <summary>商品分类图片虚拟根目录</summary>
        public static string GetProductCategoryRootFolder() { return "/resources/portal/productcategory"; }
        /// <summary>
        /// Category deletion removes images from this folder through DeleteFiles.
        /// </summary>
        public static string GetProductCategoryPhyRootFolder() { return Phy(GetProductCategoryRootFolder()); }

        /// <summary>数据导入文件的虚拟根目录</summary>
        public static string GetDataImportResourceRootFolder() { return "/resources/portal/dataimport"; }
        /// <summary>
        /// Like every physical getter, this works only during a request.
        /// </summary>
        public static string GetDataImportResourcePhyRootFolder() { return Phy(GetDataImportResourceRootFolder()); }
    }
}
