/*
 * Static methods that read express company records. Each call creates a fresh
 * DataAccess.ExpressCompany and delegates to it, so no state is shared between calls. GetDataList
 * and GetDataListCnt return the DAO's DataTable or count unchanged, while the GetList overloads
 * run the same queries and convert each row into an ExpressCompanyInfo. Every method rewraps
 * failures, putting "Core.ExpressCompanyDict.ExpressCompanyDict." and the method name in front of
 * the caught message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary> 
    /// [业务逻辑类]
    /// </summary> 
    public class ExpressCompanies
    {
        //代码块名称空间
        private const string CODE_PATH = "Core.ExpressCompanyDict.";

        /// <summary>
        /// Instances carry no state; all members are static and are called on the class.
        /// </summary>
        public ExpressCompanies()
        { }

        #region General Operations

        /// <summary>
        /// 根据主健获取实体;
        /// </summary>
        /// <param name="supplier_Code">主健</param>
        /// <returns>返回supplier_Code实体</returns>
        public static ExpressCompanyInfo GetEntity(string supplier_Code)
        {
            try
            {
                DataAccess.ExpressCompany dao = new DataAccess.ExpressCompany();
                // Whatever the DAO returns for an unknown code is passed on unchanged.
                return dao.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                // The caught message, including any prefix the DAO added, follows this one, so a
                // failure shows both layers' prefixes in one line.
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件和排序字段，获取数据列表(不分页)
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Supplier_Code='abc' and RealName like '%w3%')</param>
        /// <param name="orderBy">String orderByExpression排序(参数例子:Supplier_Code ASC,RealName DESC)</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.ExpressCompany dao = new DataAccess.ExpressCompany();
                // sqlFilter and orderBy are handed on unchanged, and any checks on them are made
                // by the DAO.
                return dao.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">数据过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.ExpressCompany dao = new DataAccess.ExpressCompany();
                // currPage and pageSize reach the DAO unchanged, with no range checks at this
                // level.
                return dao.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件，获取数据列表记录数
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Supplier_Code='abc' and RealName like '%w3%')</param>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                DataAccess.ExpressCompany dao = new DataAccess.ExpressCompany();
                return dao.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Use condition to get a List instance
        /// </summary>
        /// <param name="sqlCondition">condition of filter</param>
        /// <param name="orderBy">orderBy expresion</param>
        /// <returns>List実体集</returns>
        public static List<ExpressCompanyInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataAccess.ExpressCompany dao = new DataAccess.ExpressCompany();
                DataTable dtb = dao.GetDataList(sqlCondition, orderBy);
                // Only the three columns read by ConvertDataTableToEntityList reach the entities;
                // any other columns in the table are dropped.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Use condition to get a List instance
        /// </summary>
        /// <param name="currPage">current page</param>
        /// <param name="pageSize">page size</param>
        /// <param name="sqlFilter">condition of filter</param>
        /// <param name="orderBy">orderBy expresion</param>
        /// <returns>List実体集</returns>
        public static List<ExpressCompanyInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataAccess.ExpressCompany dao = new DataAccess.ExpressCompany();
                DataTable dtb = dao.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // The paged table is converted in row order, so the list keeps the page's sort.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExpressCompanyDict.GetList(...):" + ex.Message);
            }
        }
        #region 辅助方法

        /// <summary>
        /// 将数据表转换成实体List
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>实体List</returns>
        private static List<ExpressCompanyInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Each row gets its own new entity. An empty table gives an empty list, and a null
            // table throws, which GetList rewraps.
            List<ExpressCompanyInfo> result = new List<ExpressCompanyInfo>();
            ExpressCompanyInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new ExpressCompanyInfo();
                DataRow row = dtb.Rows[i];
                // DBNull columns are skipped and keep the entity's defaults; a table without one
                // of these three columns throws from the DataRow indexer.
                if (row["Company_Code"] != System.DBNull.Value) entity.Company_Code = row["Company_Code"].ToString();
                if (row["Company_Name"] != System.DBNull.Value) entity.Company_Name = row["Company_Name"].ToString();
                if (row["Input_Code"] != System.DBNull.Value) entity.Input_Code = row["Input_Code"].ToString();
                result.Add(entity);
            }
            return result;
        }
        #endregion
    }
}
