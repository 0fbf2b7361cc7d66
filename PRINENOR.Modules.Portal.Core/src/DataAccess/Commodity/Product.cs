/*
 * Maps products to the prefixed Product table, keyed by Product_ID and named by Product_Name.
 */
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Core.DataAccess.Commodity
{
    /// <summary>
    /// 商品（表 va_Portal_Product）
    /// </summary>
    public class Product : TableDAO<ProductInfo>
    {
        public Product() : base("Product", "Product_ID", "Product_Name")
        {
        }
    }
}
