/*
 * Passes each add, delete, update, existence check, single lookup and list query for stocktaking
 * operation log records straight to one data-access StocktakingOprLog object. The constructor
 * creates that object and every method shares it. Data-layer failures are caught and rethrown as a
 * plain Exception whose message is CODE_PATH, then the method name, then the inner message. The
 * list methods fetch a DataTable and turn each row into a StocktakingOprLogInfo with the data
 * layer's own row converter, so every entity is mapped the same way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
	/// <summary>
	/// 库存盘点操作日志表
	/// </summary>
	public class StocktakingOprLog
	{
		#region 变量和对象 ======================================================
        /// <summary>
        /// Prefix for every rethrown message; a failure in Delete reads
        /// "Core.StocktakingOprLog.Delete(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.StocktakingOprLog.";
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StocktakingOprLog stocktakingOprLogObj;

        /// <summary>
        /// 构造方法
        /// </summary>
		public StocktakingOprLog()
		{
			// Created once per business object; every method below goes through this single
			// instance.
			this.stocktakingOprLogObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StocktakingOprLog();
        }

        #endregion 变量和对象 =====================================================

        #region 操作方法=========================================================
        /// <summary>
        /// 添加新的
        /// </summary>
        public bool Add(StocktakingOprLogInfo entity, out string errorMsg, params object[] args)
        {
            // Every method here sets errorMsg to null and never fills it, so failures reach the
            // caller only as exceptions.
            errorMsg = null;
            try
            {
                return this.stocktakingOprLogObj.Insert(entity);
            }
            catch (Exception exc)
            {
                // Only the inner message text is kept in the new Exception; the inner exception's
                // type and stack trace are not carried along.
                throw new Exception(CODE_PATH + "Add(...):" + exc.Message);
            }
        }

        /// <summary>
        /// Runs the insert inside the caller's transaction, so the log row commits or rolls back
        /// with the caller's other work, and the caller stays responsible for finishing the
        /// transaction.
        /// </summary>
        public bool Add(StocktakingOprLogInfo entity, SqlTransaction trans, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                return this.stocktakingOprLogObj.Insert(entity, trans);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "Add(...):" + exc.Message);
            }
        }

		/// <summary>
		/// 删除
		/// </summary>
		public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The result of the data-layer delete is returned as is.
                return this.stocktakingOprLogObj.Delete(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + exc.Message);
            }
        }

		/// <summary>
		/// 更新
		/// </summary>
		public bool Update(StocktakingOprLogInfo entity, out string errorMsg, params object[] args)
		{
            errorMsg = null;
            try
            {
                return this.stocktakingOprLogObj.Update(entity);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "Update(...):" + exc.Message);
            }
		}

        /// <summary>
        /// 记录是否存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            try
            {
                return this.stocktakingOprLogObj.ExistsByID(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 记录是否存在
        /// </summary>
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                return this.stocktakingOprLogObj.ExistsByName(operator_Name);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        public StocktakingOprLogInfo GetEntity(int rID)
        {
            try
            {
                return this.stocktakingOprLogObj.GetEntity(rID);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns>列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are handed on unchanged as raw SQL fragments, so any value
                // placed in them must already be escaped by the caller.
                return this.stocktakingOprLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <returns>列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                return this.stocktakingOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + exc.Message);
            }
        }
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same filter string as GetDataList, so a caller paging with the
                // four-argument overload can use this count as the total number of rows.
                return this.stocktakingOprLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns>列表</returns>
        public List<StocktakingOprLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // An error thrown while converting is wrapped twice, giving a message such as
                // "Core.StocktakingOprLog.GetList(...):Core.StocktakingOprLog.ConvertDataTableToEntityList(...):"
                // plus the inner text.
                DataTable dtb = this.stocktakingOprLogObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exc.Message);
            }
        }
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <returns>列表</returns>
        public List<StocktakingOprLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = this.stocktakingOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + exc.Message);
            }
        }

        /// <summary>
        /// topNum, the filter and the order are passed through unchanged; unlike GetList, the rows
        /// stay in a DataTable.
        /// </summary>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                return stocktakingOprLogObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + exc.Message);
            }
        }

        /// <summary>
        /// 转换成实体列表
        /// </summary>
        private List<StocktakingOprLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<StocktakingOprLogInfo> list = new List<StocktakingOprLogInfo>();
                StocktakingOprLogInfo infoObj = null;
                // Rows are converted in table order, so the list keeps the order set by orderBy;
                // an empty table gives an empty list, not null.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    infoObj = new StocktakingOprLogInfo();
                    DataRow row = dtb.Rows[i];
                    infoObj = this.stocktakingOprLogObj.ConvertDataRowToEntity(row);
                    list.Add(infoObj);
                }
                return list;
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + exc.Message);
            }
        }

        /// <summary>
        /// Public, so a caller holding a single DataRow gets the same mapping that the list methods
        /// use.
        /// </summary>
        public StocktakingOprLogInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return this.stocktakingOprLogObj.ConvertDataRowToEntity(row);
            }
            catch (Exception exc)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + exc.Message);
            }
        }

		#endregion 操作方法 ========================================================
	}
}
