/*
 * Serves front-end product lists with a paged read and a matching count over the products table.
 * Both take the same filter text built by the caller, so the count can size the pager for the page
 * that is returned.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 前台商品查询（列表页、搜索页按分类、品牌、价格、属性筛选后分页）
    /// </summary>
    public partial class ProductQuery
    {
        /// <summary>
        /// This is a separate static gateway over the same table and key that Product uses.
        /// </summary>
        private static readonly TableGateway<ProductInfo> products = new TableGateway<ProductInfo>("Shop_Products", "Product_ID");

        public DataTable GetProductDataListByCategory(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return products.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetProductDataListCntByCategory(string sqlFilter)
        {
            return products.GetDataListCnt(sqlFilter);
        }
    }
}
