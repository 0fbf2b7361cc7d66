/*
 * Maps each kind of uploaded or generated resource to a fixed site-relative folder, paired with a
 * method that turns that folder into a physical path through Server.MapPath. The virtual strings
 * are constants, and each physical method calls its virtual counterpart, so changing one string
 * moves both views of the folder. The physical methods need HttpContext.Current and work only
 * during a web request.
 */
using System.Web;

namespace PRINENOR.FX.Core.Config
{
    /// <summary>
    /// 资源配置。
    /// </summary>
    public class ResourceConfig
    {
        /// <summary>
        /// 会员照片图片资源根目录。
        /// </summary>
        public static string GetMemberPhotoRootFolder()
        {
            // Begins with "/", so MapPath resolves it from the application root rather than from
            // the current page's folder.
            return "/resources/member/member/photo";
        }

        /// <summary>
        /// 会员照片图片资源物理根目录。
        /// </summary>
        public static string GetMemberPhotoPhyRootFolder()
        {
            // Returns an absolute folder on the server ending in resources\member\member\photo
            // under the site directory; nothing here checks that the folder exists or creates it.
            return HttpContext.Current.Server.MapPath(GetMemberPhotoRootFolder());
        }

        /// <summary>
        /// 礼品图片资源虚拟根目录。
        /// </summary>
        public static string GetGiftRootFolder()
        {
            return "/resources/member/gift";
        }

        /// <summary>
        /// 礼品图片资源物理根目录。
        /// </summary>
        public static string GetGiftPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetGiftRootFolder());
        }

        /// <summary>
        /// 礼品详细图片资源虚拟根目录。
        /// </summary>
        public static string GetGiftContentResourceRootFolder()
        {
            // Content-resource folders sit under a shared "contentResources" folder, apart from
            // the plain gift image folder above.
            return "/resources/member/contentResources/gift";
        }

        /// <summary>
        /// 礼品详细图片资源物理根目录。
        /// </summary>
        public static string GetGiftContentResourcePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetGiftContentResourceRootFolder());
        }

        /// <summary>
        /// 消费项目图片资源虚拟根目录。
        /// </summary>
        public static string GetChargeItemRootFolder()
        {
            // Charge item images and their content images are split the same way as gifts: one
            // plain folder and one under "contentResources".
            return "/resources/member/chargeitem";
        }

        /// <summary>
        /// 消费项目图片资源物理根目录。
        /// </summary>
        public static string GetChargeItemPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetChargeItemRootFolder());
        }

        /// <summary>
        /// 消费项目详细图片资源虚拟根目录。
        /// </summary>
        public static string GetChargeItemContentResourceRootFolder()
        {
            return "/resources/member/contentResources/chargeitem";
        }

        /// <summary>
        /// 消费项目详细图片资源物理根目录。
        /// </summary>
        public static string GetChargeItemContentResourcePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetChargeItemContentResourceRootFolder());
        }

        /// <summary>
        /// 商铺照片图片资源虚拟根目录。
        /// </summary>
        public static string GetShopPhotoRootFolder()
        {
            // Shop photos and shop logos use sibling folders under "/resources/member/shop".
            return "/resources/member/shop/photo";
        }

        /// <summary>
        /// 商铺照片图片资源物理根目录。
        /// </summary>
        public static string GetShopPhotoPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetShopPhotoRootFolder());
        }

        /// <summary>
        /// 商铺Logo图片资源虚拟根目录。
        /// </summary>
        public static string GetShopLogoRootFolder()
        {
            return "/resources/member/shop/logo";
        }

        /// <summary>
        /// 商铺Logo图片资源物理根目录。
        /// </summary>
        public static string GetShopLogoPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetShopLogoRootFolder());
        }

        /// <summary>
        /// 商家照片资源虚拟根目录。
        /// </summary>
        public static string GetMerchantPhotoRootFolder()
        {
            // Merchant photos have their own folder, separate from the shop folders.
            return "/resources/member/merchant/photo";
        }

        /// <summary>
        /// 商家照片资源物理根目录。
        /// </summary>
        public static string GetMerchantPhotoPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetMerchantPhotoRootFolder());
        }

        /// <summary>
        /// 公司公告详细图片资源虚拟根目录。
        /// </summary>
        public static string GetCompanyAnnouncementContentResourceRootFolder()
        {
            // Announcement content images follow the same "contentResources" layout as gifts and
            // charge items.
            return "/resources/member/contentResources/announcement";
        }

        /// <summary>
        /// 公司公告详细图片资源物理根目录。
        /// </summary>
        public static string GetCompanyAnnouncementContentResourcePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetCompanyAnnouncementContentResourceRootFolder());
        }

        /// <summary>
        /// 会员活动详细图片资源虚拟根目录。
        /// </summary>
        public static string GetActivityContentResourceRootFolder()
        {
            return "/resources/member/contentResources/activity";
        }

        /// <summary>
        /// 会员活动详细图片资源物理根目录。
        /// </summary>
        public static string GetActivityContentResourcePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetActivityContentResourceRootFolder());
        }

        /// <summary>
        /// 合同详情图片资源虚拟根目录。
        /// </summary>
        public static string GetContractContentResourceRootFolder()
        {
            // Contract content images use the same layout again, under
            // "contentResources/contract".
            return "/resources/member/contentResources/contract";
        }

        /// <summary>
        /// 合同详情图片资源物理根目录。
        /// </summary>
        public static string GetContractContentResourcePhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetContractContentResourceRootFolder());
        }


        #region 参见VA.FX.Core.Business.UserPreference.TopestMenu...
        /// <summary>
        /// 顶部菜单图标图片资源虚拟根目录。
        /// </summary>
        public static string GetTopestMenuIconRootFolder()
        {
            // TopestMenu.Delete only removes icon files whose resolved path lies inside the
            // physical form of this folder, so icons stored anywhere else stay on disk when their
            // menu is deleted.
            return "/resources/member/topestmenuicons";
        }

        /// <summary>
        /// 顶部菜单图标图片资源物理根目录。
        /// </summary>
        public static string GetTopestMenuIconPhyRootFolder()
        {
            // TopestMenu.Delete trims trailing separators from this result and adds one back
            // before its prefix test, so it works whether or not MapPath returns a trailing
            // separator.
            return HttpContext.Current.Server.MapPath(GetTopestMenuIconRootFolder());
        }
        #endregion

        /// <summary>
        /// 数据导入资源虚拟根目录。
        /// </summary>
        public static string GetDataImportResourceRootFolder()
        {
            // Lies under "/resources/temp", outside the "/resources/member" tree used by the other
            // folders.
            return "/resources/temp/member/dataimport";
        }

        /// <summary>
        /// 数据导入资源物理根目录。
        /// </summary>
        public static string GetDataImportResourcePhyRootFolder()
        {
            // Resolved per request through MapPath like the other physical roots, so it also needs
            // a live HttpContext.
            return HttpContext.Current.Server.MapPath(GetDataImportResourceRootFolder());
        }
    }
}
