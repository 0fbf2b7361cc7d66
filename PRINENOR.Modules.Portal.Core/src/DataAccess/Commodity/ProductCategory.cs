/*
 * Maps product categories to the prefixed ProductCategory table, with Category_ID as the key and
 * Category_Name as the name.
 */
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Core.DataAccess.Commodity
{
    /// <summary>
    /// 商品分类（表 va_Portal_ProductCategory）
    /// </summary>
    public class ProductCategory : TableDAO<ProductCategoryInfo>
    {
        public ProductCategory() : base("ProductCategory", "Category_ID", "Category_Name")
        {
        }
    }
}
