/*
 * Static entry points for duty records. Each one makes a fresh DataAccess.Duty object, forwards
 * its arguments and returns the result, so calls share no state. A failure is rethrown as a plain
 * Exception whose message is "Core.Duty." plus the method name plus the inner message, so only the
 * text of the original error survives. The GetList overloads first fetch a DataTable and then turn
 * each row into a DutyInfo through ConvertDataTableToEntityList, which relies on the data-access
 * object's own row conversion.
 */
using System;
using System.Data;
using System.Collections.Generic;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{
    /// <summary> 
    /// [业务逻辑类]
    /// </summary> 
    public class Duty
    {
        //代码块名称空间
        private const string CODE_PATH = "Core.Duty.";

        /// <summary>
        /// Every member is static, so callers never need an instance.
        /// </summary>
        public Duty()
        { }

        #region General Operations

        /// <summary>
        /// 根据主健获取实体;
        /// </summary>
        /// <param name="duty_Code">主健</param>
        /// <returns>返回duty_Code实体</returns>
        public static DutyInfo GetEntity(string duty_Code)
        {
            // The key is a string duty code. Whatever the data-access layer returns for an unknown
            // code is passed back unchanged.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                return dao.GetEntity(duty_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件和排序字段，获取数据列表(不分页)
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Account='abc' and RealName like '%w3%')</param>
        /// <param name="orderBy">String orderByExpression排序(参数例子:Account ASC,RealName DESC)</param>
        /// <returns>DataTable</returns>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // The filter and sort text are passed on unchanged; checking them and building the SQL
            // is left to the data-access layer.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                return dao.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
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
            // This is the paged form. How currPage and pageSize select rows is up to the
            // data-access layer.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                return dao.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件，获取数据列表记录数
        /// </summary>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Account='abc' and RealName like '%w3%')</param>
        public static int GetDataListCnt(string sqlFilter)
        {
            // Give this the same filter as the paged query, so a page count worked out from it
            // matches the rows returned.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                return dao.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Use condition to get a List instance
        /// </summary>
        /// <param name="sqlFilter">condition of filter</param>
        /// <param name="orderBy">orderBy expresion</param>
        /// <returns>List実体集</returns>
        public static List<DutyInfo> GetList(string sqlFilter, string orderBy)
        {
            // Fetching and converting share one try, so a conversion failure is wrapped twice. The
            // message then reads
            // "Core.Duty.GetList(...):Core.Duty.ConvertDataTableToEntityList(...):" followed by
            // the inner message.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                DataTable dtb = dao.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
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
        public static List<DutyInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Only the rows of the requested page are converted to entities.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                DataTable dtb = dao.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// (通用方法)根据过滤条件和排序字段，获取前topNumber条数据列表(不分页)
        /// </summary>
        /// <param name="topNum">top条数</param>
        /// <param name="sqlFilter">String sqlFilter数据过滤条件(SQL-Where条件子句-不带Where,示例：Account='abc' and RealName like '%w3%')</param>
        /// <param name="orderBy">String orderByExpression排序(参数例子:Account ASC,RealName DESC)</param>
        /// <returns>DataTable</returns>
        public static DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            // topNum limits how many rows come back. How zero or a negative value is treated is up
            // to the data-access layer.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                return dao.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        #region 辅助方法

        /// <summary>
        /// 将数据表转换成实体List
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>实体List</returns>
        private static List<DutyInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // One data-access object serves every row of the table, unlike the per-call
                // objects in the other methods.
                DataAccess.Duty dao = new DataAccess.Duty();
                List<DutyInfo> result = new List<DutyInfo>();
                DutyInfo entity = null;
                // Rows are converted in table order, and an empty table gives an empty list, never
                // null.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new DutyInfo();
                    DataRow row = dtb.Rows[i];
                    // The data-access object converts each column, so the mapping rules and null
                    // handling live there and not in this class.
                    entity = dao.ConvertDataRowToEntity(row);
                    result.Add(entity);
                }
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataRow转换成实体
        /// </summary>
        /// <param name="row">row数据</param>
        /// <returns>实体结果</returns>
        public static DutyInfo ConvertDataRowToEntity(DataRow row)
        {
            // Public wrapper around the same row conversion, for callers that already hold a
            // DataRow. Its errors carry the "Core.Duty.ConvertDataRowToEntity(...):" prefix.
            try
            {
                DataAccess.Duty dao = new DataAccess.Duty();
                return dao.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
    }
}
