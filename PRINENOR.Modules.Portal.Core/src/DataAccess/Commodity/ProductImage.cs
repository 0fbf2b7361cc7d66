/*
 * Adds two queries to the generic DAO for product images: one lists a product's images with the
 * cover first, and one makes a single image the cover by clearing every flag before setting one.
 */
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Portal.Core.Models.Commodity;

namespace PRINENOR.Modules.Portal.Core.DataAccess.Commodity
{
    /// <summary>
    /// 商品图片（表 va_Portal_ProductImage）
    /// </summary>
    public class ProductImage : TableDAO<ProductImageInfo>
    {
        public ProductImage() : base("ProductImage", "Image_ID", "Product_Image")
        {
        }

        /// <summary>
        /// 商品的全部图片，封面在前
        /// </summary>
        public List<ProductImageInfo> GetListByProduct(int productID)
        {
            List<ProductImageInfo> list = new List<ProductImageInfo>();
            // Descending Is_Cover puts '1' before '0', and Image_ID breaks ties. For example,
            // images 5, 7 (cover) and 9 come back as 7, 5, 9.
            foreach (DataRow row in Query("SELECT * FROM " + TableName + " WHERE Product_ID=@Product_ID ORDER BY Is_Cover DESC, Image_ID ASC", null, Param("Product_ID", productID)).Rows)
            {
                list.Add(ToEntity(row));
            }
            return list;
        }

        /// <summary>
        /// 把商品的封面设为指定的图片（其余图片不再是封面）
        /// </summary>
        public bool SetCover(int productID, int imageID)
        {
            // The clear and the set run as separate statements with no transaction, and only the
            // result of the set is returned.
            Execute("UPDATE " + TableName + " SET Is_Cover='0' WHERE Product_ID=@Product_ID", null, Param("Product_ID", productID));
            return SetColumn(imageID, "Is_Cover", "1", null);
        }
    }
}
