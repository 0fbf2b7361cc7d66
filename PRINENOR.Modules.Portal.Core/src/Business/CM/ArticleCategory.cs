/*
 * Adapts the tree-category base to article categories by passing Parent_ID and Category_Name from
 * the record. It adds one rule to deletion: a category that still holds articles cannot be
 * removed.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 文章分类（栏目）
    /// </summary>
    public class ArticleCategory : CategoryBizBase<ArticleCategoryInfo, DataAccess.CM.ArticleCategory>
    {
        public bool Add(ArticleCategoryInfo categoryInfo, ref int categoryID, ref string errorInfo)
        {
            // categoryID receives the new id, or 0 when the add fails.
            return AddCategory(categoryInfo, categoryInfo.Parent_ID, categoryInfo.Category_Name, out categoryID, ref errorInfo);
        }

        /// <summary>
        /// 更新栏目（oldParentID、oldCategoryName 为修改前的上级与名称）
        /// </summary>
        public bool Update(ArticleCategoryInfo categoryInfo, int oldParentID, string oldCategoryName, ref string errorInfo)
        {
            return UpdateCategory(categoryInfo, categoryInfo.Category_ID, categoryInfo.Parent_ID, categoryInfo.Category_Name, oldParentID, oldCategoryName, ref errorInfo);
        }

        /// <summary>
        /// 删除栏目：栏目下有子栏目或文章时不能删除
        /// </summary>
        public override bool Delete(int categoryID, ref string errorInfo)
        {
            // The article check runs first; DeleteCategory then refuses categories with children
            // and updates the parent's IsLastNode.
            if (new DataAccess.CM.Article().GetDataListCnt("Category_ID=" + categoryID) > 0)
            {
                errorInfo = "该栏目下有文章，请先删除或移走其中的文章！";
                return false;
            }
            return DeleteCategory(categoryID, ref errorInfo);
        }
    }
}
