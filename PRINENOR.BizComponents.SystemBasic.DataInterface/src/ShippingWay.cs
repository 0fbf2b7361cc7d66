/*
 * Static facade over the ShippingWay data-access class. It returns shipping-way rows as
 * DataTables, a row count, a single ShippingWayInfo, or lists of them. Each public method builds
 * its own data-access object and passes its arguments on unchanged, so no state is shared between
 * calls. List results go through a private mapper that copies seven columns and skips database
 * nulls. Errors in the public methods surface as a plain Exception with a prefixed message.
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
	/// <summary>
	/// ShippingWay 的摘要说明
	/// </summary>
	public class ShippingWay
	{		
		#region  方法
        
        /// <summary>
        /// Error prefix. A failure in GetList, for example, reads
        /// "Core.ShippingWay.ShippingWay.GetList(...):" followed by the caught exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.ShippingWay.";
		#region 默认构造函数
		/// <summary>
		/// No state to initialise; all members are static.
		/// </summary>
		public ShippingWay()
		{
		}
		#endregion

        #region Entity与DataRow相互转换
        
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="way_ID"></param>
        /// <returns></returns>
        public static ShippingWayInfo GetEntity(int way_ID)
        {
            try
            {
                // The entity is built by the data-access class, not by the mapper below.
                DataInterface.DataAccess.ShippingWay ShippingWayUtilities = new DataInterface.DataAccess.ShippingWay();
                return ShippingWayUtilities.GetEntity(way_ID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetEntity(...):" + ex.Message);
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
                // Filter and ordering strings pass through unchanged; no clauses are added here.
                DataInterface.DataAccess.ShippingWay ShippingWayUtilities = new DataInterface.DataAccess.ShippingWay();
                return ShippingWayUtilities.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + ex.Message);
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
                // Paging arguments are passed on without validation.
                DataInterface.DataAccess.ShippingWay ShippingWayUtilities = new DataInterface.DataAccess.ShippingWay();
                return ShippingWayUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据检索条件获取结果集条数
        /// </summary>
        /// <param name="sqlFilter">检索条件</param>
        /// <returns></returns>
        public static int GetDataListCnt( string sqlFilter)
        {
            try
            {
                // Counts rows for a filter. Used with the same filter as the paged overloads, it
                // gives the total from which a page count follows, e.g. 45 rows at pageSize 20
                // give 3 pages.
                DataInterface.DataAccess.ShippingWay ShippingWayUtilities = new DataInterface.DataAccess.ShippingWay();
                return ShippingWayUtilities.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定条件的实体集合
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序规则</param>
        /// <returns></returns>
        public static List<ShippingWayInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Unpaged rows are mapped by this file's converter into ShippingWayInfo objects.
                DataInterface.DataAccess.ShippingWay ShippingWayUtilities = new DataInterface.DataAccess.ShippingWay();
                DataTable results = ShippingWayUtilities.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetList(...):" + ex.Message);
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
        public static List<ShippingWayInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the requested page of rows is mapped.
                DataInterface.DataAccess.ShippingWay ShippingWayUtilities = new DataInterface.DataAccess.ShippingWay();
                DataTable results = ShippingWayUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(results);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShippingWay.GetList(...):" + ex.Message);
            }
        }
        #endregion
        #region 集合转换

        /// <summary>
        /// Has no try/catch; exceptions bubble up to the calling GetList, which wraps them. Each of
        /// the seven column names must be present in the table, because DataRow indexing by an
        /// unknown name throws ArgumentException. An empty table returns an empty list.
        /// </summary>
        private static List<ShippingWayInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<ShippingWayInfo> ShippingWayInfoEntityList = new List<ShippingWayInfo>();
            ShippingWayInfo ShippingWayInfo = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity per row, so a DBNull column leaves that property at its initial
                // value instead of the previous row's value.
                ShippingWayInfo = new ShippingWayInfo();
                DataRow row = dtb.Rows[i];
                if (row["Way_ID"] != DBNull.Value)
                {
                    // Way_ID, Order_Index and Template_ID are converted with Convert.ToInt32,
                    // which throws on values outside the Int32 range.
                    ShippingWayInfo.Way_ID = Convert.ToInt32(row["Way_ID"]);
                }
                if (row["Way_Name"] != DBNull.Value)
                {
                    ShippingWayInfo.Way_Name = row["Way_Name"].ToString();
                }
                if (row["Order_Index"] != DBNull.Value)
                {
                    ShippingWayInfo.Order_Index = Convert.ToInt32(row["Order_Index"]);
                }
                if (row["Template_ID"] != DBNull.Value)
                {
                    ShippingWayInfo.Template_ID = Convert.ToInt32(row["Template_ID"]);
                }
                if (row["ExpressCompany_Code"] != DBNull.Value)
                {
                    ShippingWayInfo.ExpressCompany_Code = row["ExpressCompany_Code"].ToString();
                }
                if (row["Way_Remark"] != DBNull.Value)
                {
                    ShippingWayInfo.Way_Remark = row["Way_Remark"].ToString();
                }
                if (row["Status"] != DBNull.Value)
                {
                    // Status is kept as text, not parsed into a number.
                    ShippingWayInfo.Status = row["Status"].ToString();
                }
                // Appended in table order, so the list follows the query's orderBy.
                ShippingWayInfoEntityList.Add(ShippingWayInfo);
            }
            return ShippingWayInfoEntityList;
        }
        #endregion

		#endregion
	}
}
