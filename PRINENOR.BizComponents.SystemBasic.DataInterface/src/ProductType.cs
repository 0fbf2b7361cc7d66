/*
 * Static facade over the ProductType and ProductTypeSpec data-access classes. Each public method
 * creates a fresh data-access object, passes its arguments on unchanged, and returns the
 * DataTable, count or entity it gets back. GetEntity is the one method that combines both sources:
 * it loads the product type, then attaches its spec rows sorted by Order_Index. The GetList
 * overloads turn rows into ProductTypeInfo objects through a private converter. No state is kept
 * between calls apart from a message prefix, so the methods can be called in any order. Each
 * public method catches any exception and rethrows a plain Exception whose message names this
 * class and the method.
 */
using System;
using System.Collections.Generic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    public class ProductType
    {
        #region 方法

        /// <summary>
        /// Prefix for rethrown error messages. With the method text appended, a failure in
        /// GetEntity reads "Core.ProductType.GetEntity(...):" followed by the caught exception's
        /// message. Only that message text is carried over.
        /// </summary>
        private const string CODE_PATH = "Core.ProductType.";

        /// <summary>
        /// Holds no state; every member is static, so no instance is needed to call them.
        /// </summary>
        public ProductType()
        {
        }

        #region Entity与DataRow相互转换

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="type_ID"></param>
        /// <returns></returns>
        public static ProductTypeInfo GetEntity(int type_ID, bool loadSpecs)
        {
            // Failures from either lookup, and from setting Specs on the returned entity, all land
            // in the single catch below. The exception type therefore does not show which step
            // failed.
            try
            {
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                DataInterface.DataAccess.ProductTypeSpec ProductTypeSpecUtilities = new DataInterface.DataAccess.ProductTypeSpec();

                // The type row is fetched first, and the spec query below runs whatever this
                // returns.
                ProductTypeInfo ProductTypeInfo = ProductTypeUtilities.GetEntity(type_ID);

                // Specs are selected by a filter string built from the id, so type_ID 12 gives
                // "ProductType_ID=12". They are requested sorted by Order_Index ascending, so the
                // list keeps that order.
                DataTable dataTable = ProductTypeSpecUtilities.GetDataList("ProductType_ID=" + type_ID.ToString(), "Order_Index ASC");
                // When the table is null or has no rows, Specs is not assigned here, so the entity
                // keeps whatever the data-access GetEntity put there.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    List<ProductTypeSpecInfo> ProductTypeSpecInfoEntityList = new List<ProductTypeSpecInfo>();
                    ProductTypeSpecInfo ProductTypeSpecInfo = null;
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // Each spec row is mapped by the spec data-access converter, so column
                        // handling for specs lives there rather than in this class.
                        ProductTypeSpecInfo = ProductTypeSpecUtilities.ConvertDataRowToEntity(dataRow);
                        ProductTypeSpecInfoEntityList.Add(ProductTypeSpecInfo);
                    }
                    ProductTypeInfo.Specs = ProductTypeSpecInfoEntityList;
                }
                return ProductTypeInfo;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="spec_ID"></param>
        /// <returns></returns>
        public static ProductTypeSpecInfo GetSpecEntity(int spec_ID)
        {
            try
            {
                // Looks up a single spec by its own id, independent of GetEntity and of any
                // product type.
                DataInterface.DataAccess.ProductTypeSpec ProductTypeSpecUtilities = new DataInterface.DataAccess.ProductTypeSpec();
                return ProductTypeSpecUtilities.GetEntity(spec_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecEntity(...):" + ex.Message);
            }
        }

        #endregion
        #region 基础常用方式

        /// <summary>
        /// 获取指定条件的数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and ordering text are passed on as given; this method adds no clauses of
                // its own.
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                return ProductTypeUtilities.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件和分页的的数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页最大记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Page number and page size go through unchecked, and which page number counts as
                // the first is decided by the data-access layer.
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                return ProductTypeUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据检索条件获取结果集条数
        /// </summary>
        /// <param name="sqlFilter">检索条件</param>
        /// <returns></returns>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // With the same filter as a paged query, this gives the total needed for page
                // counts. For example, 45 matching rows at pageSize 20 make 3 pages (45/20 rounded
                // up).
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                return ProductTypeUtilities.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的实体集合
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static List<ProductTypeInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Rows from the unpaged query are converted one by one. This class attaches Specs
                // only in GetEntity, not here.
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                DataTable results = ProductTypeUtilities.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件和分页的实体集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页最大记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static List<ProductTypeInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same as the unpaged GetList, but only the rows of the requested page are
                // converted.
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                DataTable results = ProductTypeUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///获取topNum条数的集合
        /// </summary>
        /// <param name="topNum">topNum条</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                // topNum is passed on as is, and nothing here checks zero or negative values.
                return ProductTypeUtilities.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion
        #region 集合转换

        /// <summary>
        /// Converts every row of dtb in table order by delegating to the data-access row converter.
        /// An empty table yields an empty list, and a null table throws inside the try and surfaces
        /// as a wrapped error.
        /// </summary>
        private static List<ProductTypeInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                List<ProductTypeInfo> ProductTypeInfoEntityList = new List<ProductTypeInfo>();
                ProductTypeInfo ProductTypeInfo = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    ProductTypeInfo = new ProductTypeInfo();
                    DataRow row = dtb.Rows[i];
                    ProductTypeInfo = ProductTypeUtilities.ConvertDataRowToEntity(row);
                    // Rows are appended in their table order, so the list follows the orderBy used
                    // for the query.
                    ProductTypeInfoEntityList.Add(ProductTypeInfo);
                }
                return ProductTypeInfoEntityList;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// 将结果集的一行转化为实体
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>实体对象</returns>
        public static ProductTypeInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // Public wrapper around the same row conversion ConvertDataTableToEntityList uses,
                // for callers holding a single DataRow.
                DataInterface.DataAccess.ProductType ProductTypeUtilities = new DataInterface.DataAccess.ProductType();
                return ProductTypeUtilities.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #region ProductTypeSpec商品规格
        /// <summary>
        /// 获取指定条件的数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetSpecDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Spec queries go to the ProductTypeSpec data-access class. To get one type's
                // specs, pass a filter like the one GetEntity builds, such as "ProductType_ID=12".
                DataInterface.DataAccess.ProductTypeSpec ProductTypeSpecUtilities = new DataInterface.DataAccess.ProductTypeSpec();
                return ProductTypeSpecUtilities.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件和分页的的数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页最大记录数</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static DataTable GetSpecDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged spec query with arguments passed on unchanged. It returns the raw table,
                // not ProductTypeSpecInfo objects.
                DataInterface.DataAccess.ProductTypeSpec ProductTypeSpecUtilities = new DataInterface.DataAccess.ProductTypeSpec();
                return ProductTypeSpecUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的分页集合条数
        /// </summary>
        /// <param name="sqlFilter">检索条件</param>
        /// <returns></returns>
        public static int GetSpecDataListCnt(string sqlFilter)
        {
            try
            {
                // Row count for spec filters; it pairs with the paged GetSpecDataList the same way
                // GetDataListCnt pairs with GetDataList.
                DataInterface.DataAccess.ProductTypeSpec ProductTypeSpecUtilities = new DataInterface.DataAccess.ProductTypeSpec();
                return ProductTypeSpecUtilities.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetSpecDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #endregion
    }
}
