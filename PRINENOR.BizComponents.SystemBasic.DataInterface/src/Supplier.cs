/*
 * Static facade over the Supplier data-access class. It exposes a lookup of one supplier by code,
 * filtered and paged DataTable queries, and a row count. Each method creates its own data-access
 * object, passes its arguments on unchanged, and rethrows any failure as a plain Exception with a
 * prefixed message. Query results are returned only as DataTables, since this class has no
 * entity-list conversion.
 */
using System;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.Core;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface
{ 
	/// <summary>
	/// Supplier 的摘要说明
	/// </summary>
	public class Supplier
	{		
		#region  方法
        
        /// <summary>
        /// The prefix is the full namespace path, so a message reads
        /// "PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.Supplier.GetEntity(...):"
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.";
		#region 默认构造函数
		/// <summary>
		/// No state; every member is static.
		/// </summary>
		public Supplier()
		{
		}
		#endregion

        #region Entity与DataRow相互转换
        
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="supplier_Code"></param>
        /// <returns></returns>
        public static SupplierInfo GetEntity(string supplier_Code)
        {
            try
            {
                // The lookup key is a string code passed as given. Handling of an unknown code is
                // left to the data-access class.
                DataInterface.DataAccess.Supplier SupplierUtilities = new DataInterface.DataAccess.Supplier();
                return SupplierUtilities.GetEntity(supplier_Code);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetEntity(...):" + ex.Message);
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
                // Filter and ordering text pass through unchanged.
                DataInterface.DataAccess.Supplier SupplierUtilities = new DataInterface.DataAccess.Supplier();
                return SupplierUtilities.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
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
                // Page number and size are forwarded without validation.
                DataInterface.DataAccess.Supplier SupplierUtilities = new DataInterface.DataAccess.Supplier();
                return SupplierUtilities.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataList(...):" + ex.Message);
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
                // With the same filter as the paged query, this gives the total needed for a page
                // count, e.g. 45 rows at pageSize 20 make 3 pages.
                DataInterface.DataAccess.Supplier SupplierUtilities = new DataInterface.DataAccess.Supplier();
                return SupplierUtilities.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Supplier.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

		#endregion
	}
}
