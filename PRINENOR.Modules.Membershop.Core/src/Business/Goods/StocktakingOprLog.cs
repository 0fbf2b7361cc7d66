/*
 * Wraps the stocktaking operation-log data-access object. It inserts a log row either on a
 * caller's transaction or on one it opens itself, deletes rows by key, and offers the same lookup,
 * listing, paging and row-to-entity conversion as the bill class. Every method delegates to the
 * one data-access object created in the constructor. Any failure is rethrown as a new exception
 * whose message is "Core.StocktakingOprLog." plus the method name and the original message.
 * errorMsg is always set to null, so failures show up only as false results or exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

using DbDataAccess = PRINENOR.Modules.Membershop.Core.DataAccess;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 盘点操作日志
    /// </summary>	
	public class StocktakingOprLog
	{				
        #region 变量声明

        /// <summary>
        /// Prefix for rethrown messages. A failing Delete, for example, throws
        /// "Core.StocktakingOprLog.Delete(...):" followed by the original text.
        /// </summary>
        private const string CODE_PATH = "Core.StocktakingOprLog.";

        /// <summary>
        /// One data-access instance per object, shared by every method below.
        /// </summary>
        private DbDataAccess.Goods.StocktakingOprLog stocktakingOprLogObj;   // 盘点操作日志Dao

        #endregion

		/// <summary>
		/// 构造函数
		/// </summary>		
		public StocktakingOprLog()
		{
            stocktakingOprLogObj = new DbDataAccess.Goods.StocktakingOprLog();
		}

        #region 增删改查

        /// <summary>
        /// 添加盘点操作日志
        /// </summary>
        /// <param name="entity">实体变量</param>
        /// <param name="trans">事务变量</param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>        
        /// <returns>true、false</returns>
        public bool Add(StocktakingOprLogInfo entity, SqlTransaction trans, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The insert joins the caller's transaction, and committing or rolling back is
                // left to the caller. This lets a log row be saved together with the caller's
                // other changes on that transaction.
                return stocktakingOprLogObj.Insert(entity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 添加盘点操作日志（自开事务）
        /// </summary>
        public bool Add(StocktakingOprLogInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Opens a transaction just for this one insert, for callers that have none of
                // their own.
                using (TransactionWrapper tw = new TransactionWrapper())
                {
                    tw.BeginTrans();
                    bool result = stocktakingOprLogObj.Insert(entity, tw.Transaction);
                    // Complete is called even when Insert returns false, and that false is then
                    // returned. An exception skips Complete, and the using block disposes the
                    // wrapper.
                    tw.Complete();
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除盘点操作日志
        /// </summary>
        /// <param name="rID">主键ID</param>
        /// <param name="errorMsg">错误提示</param>
        /// <param name="args">自定义参数</param>
        /// <returns>true、false</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Deletes one log row by its key.
                return stocktakingOprLogObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }        
		#endregion

		#region 查询相关

		/// <summary>
		/// 是否存在当前主键ID的记录
		/// </summary>
		/// <param name="rID">主键ID</param>        
		/// <returns>true、false</returns>
		public bool ExistsByID(int rID)
		{
			try
			{
                return stocktakingOprLogObj.ExistsByID(rID);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// 是否存在当前字段值的记录
		/// </summary>
		/// <param name="operator_Name">操作人名称</param>	
		/// <returns>true、false</returns>
		public bool ExistsByName(string operator_Name)
		{
			try
			{
                // Looks the log up by operator name through the data-access object.
                return stocktakingOprLogObj.ExistsByName(operator_Name);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
			}
		}
        
		/// <summary>
		/// 返回指定主键ID的实体记录
		/// </summary>
		/// <param name="rID">主键ID</param>		
		/// <returns>StocktakingOprLogInfo实体</returns>        
        public StocktakingOprLogInfo GetEntity(int rID)
		{
            try
            {
                return stocktakingOprLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
		}

        /// <summary>
        /// 不分页返回所有的列表记录		
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy go to the data-access layer as raw SQL text, unchanged.
                return stocktakingOprLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 分页返回列表记录		
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">一页记录数</param>
		/// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
		/// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
                // currPage and pageSize are passed on as given, with no range checks here.
                return stocktakingOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 返回列表记录数
		/// </summary>
		/// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>         
		/// <returns>int</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
                return stocktakingOprLogObj.GetDataListCnt(sqlFilter);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 不分页返回所有的列表记录	
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>泛型List</returns>  
        public List<StocktakingOprLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stocktakingOprLogObj.GetDataList(sqlFilter, orderBy);
                // Runs the same query as GetDataList, then turns each row into an entity.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 分页返回列表记录		
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">一页记录数</param>
        /// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
        /// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
        /// <returns>泛型List</returns>
        public List<StocktakingOprLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stocktakingOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 不分页返回前几名的记录	(主要用于数据权限的过滤)
		/// </summary>
		/// <param name="topNum">前topNum名</param>
		/// <param name="sqlFilter">查询过滤条件(SQL语句where后面的部分)</param>
		/// <param name="orderBy">排序(SQL语句order by后面的部分，多个参数以逗号分隔)</param>
		/// <returns>DataTable</returns>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			try
			{
                // Returns at most topNum matching rows, in orderBy order.
                return stocktakingOprLogObj.GetTopXDataList(topNum, sqlFilter, orderBy);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
			}
		}

		#endregion

		#region ConvertToEnittyOrList

		/// <summary>
		/// 将DataTable转换为Entitys
		/// </summary>
		/// <param name="dtb">DataTable</param>
		/// <returns>泛型List</returns>
		private List<StocktakingOprLogInfo> ConvertDataTableToEntityList(DataTable dtb)
		{
			try
			{
                List<StocktakingOprLogInfo> myList = new List<StocktakingOprLogInfo>();
                StocktakingOprLogInfo entity = null;

				// Builds one entity per row, in table order. An empty table gives an empty list,
				// and a null table throws, which is rethrown with this method's prefix.
				for (int i = 0; i < dtb.Rows.Count; i++)
				{
                    entity = new StocktakingOprLogInfo();
					DataRow row = dtb.Rows[i];

                    // The converted entity replaces the empty one created just above.
                    entity = stocktakingOprLogObj.ConvertDataRowToEntity(row);
					myList.Add(entity);
				}

				return myList; 
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 将DataRow转换为Entity
		/// </summary>
		/// <param name="row">DataRow</param>
		/// <returns>StocktakingOprLogInfo实体</returns>
        public StocktakingOprLogInfo ConvertDataRowToEntity(DataRow row)
		{
			try
			{
                // Public single-row form of the converter that the list methods use.
                return stocktakingOprLogObj.ConvertDataRowToEntity(row);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
			}
		}
		#endregion
	}
}
