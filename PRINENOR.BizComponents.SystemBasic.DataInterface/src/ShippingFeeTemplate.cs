/*
 * Static facade over the ShippingFeeTemplate data-access class. It returns templates as raw
 * DataTables, a row count, a single entity, or ShippingFeeTemplateInfo lists. Each public method
 * creates its own data-access object and passes its arguments on unchanged, so calls share no
 * state and need no set-up. The list overloads convert rows with a private mapper in this file
 * that copies seven columns field by field and skips database nulls. Failures in the public
 * methods are rethrown as a plain Exception carrying a prefixed message.
 */
using System;
using System.Collections.Generic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    public class ShippingFeeTemplate
    {
        #region 方法

        /// <summary>
        /// Error prefix. Combined with the method text, a message reads for example
        /// "Core.ShippingFeeTemplate.ShippingFeeTemplate.GetEntity(...):" followed by the caught
        /// exception's message, so the class name appears twice.
        /// </summary>
        private const string CODE_PATH = "Core.ShippingFeeTemplate.";

        #region 默认构造函数
        /// <summary>
        /// No state to set up; every member is static.
        /// </summary>
        public ShippingFeeTemplate()
        {
        }
        #endregion

        #region Entity与DataRow相互转换

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="template_ID"></param>
        /// <returns></returns>
        public static ShippingFeeTemplateInfo GetEntity(int template_ID)
        {
            try
            {
                // Lookup by template id is left entirely to the data-access class, including what
                // comes back when no template has that id. The mapper below is not used here.
                DataInterface.DataAccess.ShippingFeeTemplate ShippingFeeTemplateUtilities = new DataInterface.DataAccess.ShippingFeeTemplate();
                return ShippingFeeTemplateUtilities.GetEntity(template_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetEntity(...):" + ex.Message);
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
                // Filter and ordering text go through as given; this method adds no clauses.
                DataInterface.DataAccess.ShippingFeeTemplate ShippingFeeTemplateUtilities = new DataInterface.DataAccess.ShippingFeeTemplate();
                return ShippingFeeTemplateUtilities.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + ex.Message);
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
                // Page number and page size are passed on without checks.
                DataInterface.DataAccess.ShippingFeeTemplate ShippingFeeTemplateUtilities = new DataInterface.DataAccess.ShippingFeeTemplate();
                return ShippingFeeTemplateUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataList(...):" + ex.Message);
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
                // With the same filter as a paged query, this gives the total row count. For
                // example, 45 rows at pageSize 20 span 3 pages.
                DataInterface.DataAccess.ShippingFeeTemplate ShippingFeeTemplateUtilities = new DataInterface.DataAccess.ShippingFeeTemplate();
                return ShippingFeeTemplateUtilities.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的实体集合
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static List<ShippingFeeTemplateInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Unlike GetEntity, the entities here are built by this file's own mapper, not by
                // the data-access class.
                DataInterface.DataAccess.ShippingFeeTemplate ShippingFeeTemplateUtilities = new DataInterface.DataAccess.ShippingFeeTemplate();
                DataTable results = ShippingFeeTemplateUtilities.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetList(...):" + ex.Message);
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
        public static List<ShippingFeeTemplateInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the rows of the requested page reach the mapper.
                DataInterface.DataAccess.ShippingFeeTemplate ShippingFeeTemplateUtilities = new DataInterface.DataAccess.ShippingFeeTemplate();
                DataTable results = ShippingFeeTemplateUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingFeeTemplate.GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region 集合转换

        /// <summary>
        /// Has no try/catch, so errors here propagate to the calling GetList, whose catch adds the
        /// prefix. All seven column names must exist in the table, because indexing a DataRow by a
        /// missing column name throws ArgumentException. An empty table yields an empty list.
        /// </summary>
        private static List<ShippingFeeTemplateInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<ShippingFeeTemplateInfo> ShippingFeeTemplateInfoEntityList = new List<ShippingFeeTemplateInfo>();
            ShippingFeeTemplateInfo ShippingFeeTemplateInfo = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A fresh object per row means a DBNull column leaves that property at the value a
                // new ShippingFeeTemplateInfo starts with, rather than carrying over a value from
                // the previous row.
                ShippingFeeTemplateInfo = new ShippingFeeTemplateInfo();
                DataRow row = dtb.Rows[i];
                if (row["Template_ID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts numeric values and numeric strings; a value outside
                    // the Int32 range throws OverflowException, which reaches GetList's catch.
                    ShippingFeeTemplateInfo.Template_ID = Convert.ToInt32(row["Template_ID"]);
                }
                if (row["Template_Name"] != DBNull.Value)
                {
                    ShippingFeeTemplateInfo.Template_Name = row["Template_Name"].ToString();
                }
                if (row["Weight"] != DBNull.Value)
                {
                    // Weight and AddWeight are read as integers, while Price and AddPrice are read
                    // as decimal so fractional amounts are kept.
                    ShippingFeeTemplateInfo.Weight = Convert.ToInt32(row["Weight"]);
                }
                if (row["Price"] != DBNull.Value)
                {
                    ShippingFeeTemplateInfo.Price = Convert.ToDecimal(row["Price"]);
                }
                if (row["AddWeight"] != DBNull.Value)
                {
                    ShippingFeeTemplateInfo.AddWeight = Convert.ToInt32(row["AddWeight"]);
                }
                if (row["AddPrice"] != DBNull.Value)
                {
                    ShippingFeeTemplateInfo.AddPrice = Convert.ToDecimal(row["AddPrice"]);
                }
                if (row["Order_Index"] != DBNull.Value)
                {
                    ShippingFeeTemplateInfo.Order_Index = Convert.ToInt32(row["Order_Index"]);
                }
                // Entities are appended in table order, so the list keeps the orderBy of the
                // query.
                ShippingFeeTemplateInfoEntityList.Add(ShippingFeeTemplateInfo);
            }
            return ShippingFeeTemplateInfoEntityList;
        }
        #endregion

        #endregion
    }
}
