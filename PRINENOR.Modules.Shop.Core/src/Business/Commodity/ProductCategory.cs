/*
 * Reads product categories through one static table gateway that all instances share. It offers
 * single-row, DataTable, top-N and typed-list forms, and the dropdown builder in the other part of
 * this class reads through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 商品分类（树形：Parent_ID、Category_Path "|1|5|"、IsLastNode）
    /// </summary>
    public partial class ProductCategory
    {
        /// <summary>
        /// The gateway is static, so every ProductCategory instance and both parts of the class use
        /// the same object.
        /// </summary>
        private static readonly TableGateway<ProductCategoryInfo> categories = new TableGateway<ProductCategoryInfo>("Shop_ProductCategories", "Category_ID");

        /// <summary>
        /// 取分类；没有时返回空分类（Category_ID为0）
        /// </summary>
        public ProductCategoryInfo GetEntity(int categoryID)
        {
            return categories.GetEntity(categoryID);
        }

        /// <summary>
        /// The filter and order strings are passed to the gateway as given, so callers write the
        /// SQL condition text themselves.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return categories.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return categories.GetDataList(topN, sqlFilter, orderBy);
        }

        public List<ProductCategoryInfo> GetList(string sqlFilter, string orderBy)
        {
            return categories.GetList(sqlFilter, orderBy);
        }
    }
}
