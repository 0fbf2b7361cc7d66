/*
 * Manages ad zones, which have unique names and a default ad image. Add and the renaming Update
 * reject a name already in use. Delete refuses while any ad has this Zone_ID; otherwise it removes
 * the row and then the default image file.
 */
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 广告位（DefaultAd 为默认广告图片）
    /// </summary>
    public class AdZone : BizBase<AdZoneInfo, DataAccess.CM.AdZone>
    {
        public override bool Add(AdZoneInfo info, ref string errorInfo)
        {
            if (NameExists(info.Zone_Name))
            {
                errorInfo = "名称“" + info.Zone_Name + "”已存在！";
                return false;
            }
            return base.Add(info, ref errorInfo);
        }

        /// <summary>
        /// 更新（oldName 为修改前的名称，改名时新名称不能重复）
        /// </summary>
        public bool Update(AdZoneInfo info, string oldName, ref string errorInfo)
        {
            // The name check runs only when the name changed, so saving a zone under its unchanged
            // name passes.
            if (info.Zone_Name != oldName && NameExists(info.Zone_Name))
            {
                errorInfo = "名称“" + info.Zone_Name + "”已存在！";
                return false;
            }
            return base.Update(info, ref errorInfo);
        }

        /// <summary>
        /// 广告位下有广告时不能删除
        /// </summary>
        public override bool Delete(int id, ref string errorInfo)
        {
            // Counts ads directly through the ad data-access class; one referencing ad is enough
            // to block the delete.
            if (new DataAccess.CM.Ad().GetDataListCnt("Zone_ID=" + id) > 0)
            {
                errorInfo = "该广告位下有广告，不能删除！";
                return false;
            }
            return DeleteWithResources(id, ref errorInfo);
        }

        private bool DeleteWithResources(int id, ref string errorInfo)
        {
            // The record is read before deletion so that DefaultAd is still available for the file
            // removal after the row is gone.
            AdZoneInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            if (!base.Delete(id, ref errorInfo))
            {
                return false;
            }
            DeleteFiles(ResourceConfig.GetAdZonePhyRootFolder(), info.DefaultAd);
            return true;
        }

        /// <summary>
        /// 删除图片的文件
        /// </summary>
        public bool ClearResources(int id, ref string errorInfo)
        {
            AdZoneInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            // Removes the file only; DefaultAd keeps its value until UpdateImage replaces it, and
            // DeleteFiles ignores a URL value.
            DeleteFiles(ResourceConfig.GetAdZonePhyRootFolder(), info.DefaultAd);
            return true;
        }

        public bool UpdateImage(string id, string image)
        {
            return dal.UpdateColumn(int.Parse(id), "DefaultAd", image);
        }
    }
}
