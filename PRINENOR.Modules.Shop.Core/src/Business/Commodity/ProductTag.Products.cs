/*
 * Links products to tags in the tag-product table. The table name is built from the configured
 * table prefix each time it is used. Adding uses a single INSERT … SELECT … WHERE NOT EXISTS, so a
 * duplicate pair is skipped within one statement. The affected-row count then tells the caller
 * which case happened.
 */
using System;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 标签下的商品（表 va_Shop_ProductTag_Products；043 commodity/producttag_takeproducts）
    /// </summary>
    public partial class ProductTag
    {
        /// <summary>
        /// This is a property rather than a field, so it picks up DBConfig.Tb_Prefix when it is
        /// read.
        /// </summary>
        private static string TagProductsTable { get { return PRINENOR.Modules.Shop.Core.Config.DBConfig.Tb_Prefix + "Shop_ProductTag_Products"; } }

        /// <summary>
        /// 把商品加入标签；已在标签下时返回 false
        /// </summary>
        public bool AddProduct(int tagID, int productID, ref string errorInfo)
        {
            // If the pair already exists, the SELECT yields no row, nothing is inserted and n is
            // 0.
            int n = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Shop.Core.Config.DBConfig.ConnectionString, System.Data.CommandType.Text,
                "INSERT INTO " + TagProductsTable + "(Tag_ID,Product_ID) SELECT @Tag_ID,@Product_ID WHERE NOT EXISTS"
                + " (SELECT 1 FROM " + TagProductsTable + " WHERE Tag_ID=@Tag_ID AND Product_ID=@Product_ID)",
                TableGateway<ProductTagInfo>.MakeParam("@Tag_ID", tagID), TableGateway<ProductTagInfo>.MakeParam("@Product_ID", productID));
            if (n == 0)
            {
                errorInfo = "该商品已在标签下！";
                return false;
            }
            return true;
        }

        public bool RemoveProduct(int tagID, int productID)
        {
            // Returns true only when a link row was actually deleted. Removing a pair that is not
            // there returns false.
            return PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Shop.Core.Config.DBConfig.ConnectionString, System.Data.CommandType.Text,
                "DELETE FROM " + TagProductsTable + " WHERE Tag_ID=@Tag_ID AND Product_ID=@Product_ID",
                TableGateway<ProductTagInfo>.MakeParam("@Tag_ID", tagID), TableGateway<ProductTagInfo>.MakeParam("@Product_ID", productID)) > 0;
        }
    }
}
