/*
 * Handles ad records whose two images, the ad image and the background image, live in separate
 * resource folders. Delete reads the record first so the file names are still known after the row
 * is removed, and it deletes the files only when the row delete succeeds. The Clear methods delete
 * files but leave the columns, and the Update methods write a new file name.
 */
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 广告（Ad_FilePath 为广告图片，Ad_BgImage 为背景图片）
    /// </summary>
    public class Ad : BizBase<AdInfo, DataAccess.CM.Ad>
    {
        /// <summary>
        /// 删除广告背景图片的文件
        /// </summary>
        public bool ClearBgImageResources(int id, ref string errorInfo)
        {
            // Only the background file is removed; Ad_BgImage keeps the old name until
            // UpdateBgImage writes a new one.
            AdInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            DeleteFiles(ResourceConfig.GetAdBgImagePhyRootFolder(), info.Ad_BgImage);
            return true;
        }

        public bool UpdateBgImage(string id, string image)
        {
            return dal.UpdateColumn(int.Parse(id), "Ad_BgImage", image);
        }

        /// <summary>
        /// 删除记录及其图片文件
        /// </summary>
        public override bool Delete(int id, ref string errorInfo)
        {
            AdInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            // If the row delete fails, no files are touched and errorInfo holds the base message.
            if (!base.Delete(id, ref errorInfo))
            {
                return false;
            }
            DeleteFiles(ResourceConfig.GetAdPhyRootFolder(), info.Ad_FilePath);
            DeleteFiles(ResourceConfig.GetAdBgImagePhyRootFolder(), info.Ad_BgImage);
            return true;
        }

        /// <summary>
        /// 删除图片的文件
        /// </summary>
        public bool ClearResources(int id, ref string errorInfo)
        {
            AdInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            DeleteFiles(ResourceConfig.GetAdPhyRootFolder(), info.Ad_FilePath);
            return true;
        }

        public bool UpdateImage(string id, string image)
        {
            return dal.UpdateColumn(int.Parse(id), "Ad_FilePath", image);
        }
    }
}
