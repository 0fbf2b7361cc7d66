/*
 * Wraps the shared category logic for product categories and adds the product-specific rules. A
 * category that still has products cannot be deleted. Its image files are removed only after the
 * category row is deleted successfully. ClearResources deletes those files while leaving the row
 * in place.
 */
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Core.Business.Commodity
{
    /// <summary>
    /// 商品分类
    /// </summary>
    public class ProductCategory : CategoryBizBase<ProductCategoryInfo, DataAccess.Commodity.ProductCategory>
    {
        public bool Add(ProductCategoryInfo categoryInfo, out int categoryID, out string errorInfo)
        {
            // The out parameter must be assigned before it can be passed on by ref.
            errorInfo = null;
            return AddCategory(categoryInfo, categoryInfo.Parent_ID, categoryInfo.Category_Name, out categoryID, ref errorInfo);
        }

        public bool Update(ProductCategoryInfo categoryInfo, int oldParentID, string oldCategoryName, out string errorInfo)
        {
            errorInfo = null;
            // The old parent and name are passed along so the shared update can compare them with
            // the new values.
            return UpdateCategory(categoryInfo, categoryInfo.Category_ID, categoryInfo.Parent_ID, categoryInfo.Category_Name, oldParentID, oldCategoryName, ref errorInfo);
        }

        /// <summary>
        /// 删除分类：分类下有子分类或商品时不能删除；分类图片一并删除
        /// </summary>
        public bool Delete(int categoryID, out string errorInfo)
        {
            errorInfo = null;
            // The product count is checked first, so a category with products is rejected before
            // any other delete check runs.
            if (new DataAccess.Commodity.Product().GetDataListCnt("ProductCategory_ID=" + categoryID) > 0)
            {
                errorInfo = "该分类下有商品，请先删除或移走其中的商品！";
                return false;
            }
            // The row is read before deletion because its Category_Image is needed after the row
            // is gone.
            ProductCategoryInfo info = dal.GetEntity(categoryID);
            if (!DeleteCategory(categoryID, ref errorInfo))
            {
                return false;
            }
            // Files are removed only when DeleteCategory succeeded, so a failed delete keeps the
            // image.
            DeleteFiles(ResourceConfig.GetProductCategoryPhyRootFolder(), info.Category_Image);
            return true;
        }

        /// <summary>
        /// 删除分类的图片文件
        /// </summary>
        public bool ClearResources(int categoryID, out string errorInfo)
        {
            errorInfo = null;
            ProductCategoryInfo info = dal.GetEntity(categoryID);
            if (info == null)
            {
                errorInfo = "该分类不存在或已经删除！";
                return false;
            }
            DeleteFiles(ResourceConfig.GetProductCategoryPhyRootFolder(), info.Category_Image);
            return true;
        }

        public bool UpdateImage(string categoryID, string image)
        {
            // The ID arrives as a string, and int.Parse throws FormatException for text that is
            // not a number.
            return dal.UpdateColumn(int.Parse(categoryID), "Category_Image", image);
        }
    }
}
