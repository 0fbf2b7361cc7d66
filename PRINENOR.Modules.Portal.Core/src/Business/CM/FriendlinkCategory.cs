/*
 * Keeps friend link category names unique on add and on rename, and refuses to delete a category
 * that still has friend links.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 友情链接分类：名称不能重复；其下有友情链接时不能删除
    /// </summary>
    public class FriendlinkCategory : BizBase<FriendlinkCategoryInfo, DataAccess.CM.FriendlinkCategory>
    {
        public override bool Add(FriendlinkCategoryInfo categoryInfo, ref string errorInfo)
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
        public bool Update(FriendlinkCategoryInfo categoryInfo, string oldCategoryName, ref string errorInfo)
        {
            // The lookup runs only on a rename, so an update that keeps the name always passes
            // this check.
            if (categoryInfo.Category_Name != oldCategoryName && NameExists(categoryInfo.Category_Name))
            {
                errorInfo = "分类名称“" + categoryInfo.Category_Name + "”已存在！";
                return false;
            }
            return base.Update(categoryInfo, ref errorInfo);
        }

        public override bool Delete(int categoryID, ref string errorInfo)
        {
            // Counts links with this Category_ID through the link data-access class; any count
            // above 0 stops the delete before the row is touched.
            if (new DataAccess.CM.FriendlinkItem().GetDataListCnt("Category_ID=" + categoryID) > 0)
            {
                errorInfo = "该分类下有友情链接，不能删除！";
                return false;
            }
            return base.Delete(categoryID, ref errorInfo);
        }
    }
}
