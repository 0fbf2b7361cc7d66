/*
 * Gives the virtual and physical folders for refund evidence images. The physical getters resolve
 * through the current request, so they work only inside one.
 */
using System;
using System.Web;

namespace PRINENOR.Modules.Shop.Core.Config
{
    public partial class ResourceConfig
    {
        /// <summary>
        /// 退单凭证图片根目录（其下 l/ 大图、s/ 缩略图）
        /// </summary>
        public static string GetOrderRefundImagesRootFolder()
        {
            return "/shop/images/orderrefund";
        }

        public static string GetOrderRefundImagesPhyRootFolder()
        {
            return HttpContext.Current.Server.MapPath(GetOrderRefundImagesRootFolder());
        }

        /// <summary>
        /// 退单凭证图片上传的临时目录（提交申请时移到根目录的 l/ 下）
        /// </summary>
        public static string GetOrderRefundTempImagesPhyRootFolder()
        {
            // The temp folder is the root folder plus /temp, so it sits inside the refund image
            // tree and moves with GetOrderRefundImagesRootFolder.
            return HttpContext.Current.Server.MapPath(GetOrderRefundImagesRootFolder() + "/temp");
        }
    }
}
