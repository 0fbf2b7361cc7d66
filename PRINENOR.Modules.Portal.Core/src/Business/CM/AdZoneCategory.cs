/*
 * Keeps ad zone category names unique on add and on rename, and blocks deleting a category that
 * any ad zone still references through Category_ID.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 广告位分类：名称不能重复；其下有广告位时不能删除
    /// </summary>
    public class AdZoneCategory : BizBase<AdZoneCategoryInfo, DataAccess.CM.AdZoneCategory>
    {
        public override bool Add(AdZoneCategoryInfo categoryInfo, ref string errorInfo)
        {
            if (NameExists(categoryInfo.Category_Name))
            {
                errorInfo = "分类名称“" + categoryInfo.Category_Name + "”已存在！";
                return false;
            }
            return base.Add(categoryInfo, ref errorInfo);
        }

        /// <summary>
        /// 更新分类（oldCategoryName 为修改前的名称）
        /// </summary>
        public bool Update(AdZoneCategoryInfo categoryInfo, string oldCategoryName, ref string errorInfo)
        {
            // An unchanged name skips the lookup; only a new name must be free.
            if (categoryInfo.Category_Name != oldCategoryName && NameExists(categoryInfo.Category_Name))
            {
                errorInfo = "分类名称“" + categoryInfo.Category_Name + "”已存在！";
                return false;
            }
            return base.Update(categoryInfo, ref errorInfo);
        }

        public override bool Delete(int categoryID, ref string errorInfo)
        {
            // If the category holds one or more zones, the delete stops before the data layer is
            // called.
            if (new DataAccess.CM.AdZone().GetDataListCnt("Category_ID=" + categoryID) > 0)
            {
                errorInfo = "该分类下有广告位，不能删除！";
                return false;
            }
            return base.Delete(categoryID, ref errorInfo);
        }
    }
}
