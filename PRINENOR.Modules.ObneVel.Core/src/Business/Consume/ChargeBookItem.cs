/*
 * Business-layer wrapper that forwards queries on the ChargeBookItem table to its data-access
 * counterpart: a whole filtered list, one page of it, or a row count. Each method makes a single
 * call on the data-access object built in the constructor and rewraps any failure with a fixed
 * prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.Consume
{
    /// <summary>
    /// 销售记录明细(ChargeBookItem业务逻辑层)
    /// </summary>
    public class ChargeBookItem
    {
        //代码路径
        private const string CODE_PATH = "Core.ChargeBookItem.";

        /// <summary>
        /// Data-access object that every query here is delegated to; it is created once in the
        /// constructor and never replaced.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeBookItem ChargeBookItemObj;

        public ChargeBookItem()
        {
            ChargeBookItemObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Consume.ChargeBookItem();
        }
        
                       
         /// <summary>
        /// 得到ChargeBookItem表中符合查询条件的记录
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>ChargeBookItem表中符合查询条件的记录</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.ChargeBookItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // Only the caught exception's message survives, because no inner exception is
                // attached. A message "timeout" becomes
                // "Core.ChargeBookItem.ChargeBookItem.GetDataList(...):timeout".
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到ChargeBookItem表的其中一页符合查询条件的记录
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页的记录个数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>ChargeBookItem表的其中一页符合查询条件的记录</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done entirely by the data-access call; currPage and pageSize are
                // passed on without any check here.
                return this.ChargeBookItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件得到ChargeBookItem表的记录个数
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns>ChargeBookItem表的记录个数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // sqlFilter is a condition string, such as "MasterID=42" in the form ChargeMaster
                // builds, and it is passed on unchanged.
                return this.ChargeBookItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeBookItem.GetDataListCnt(...):" + ex.Message);
            }
        }
    }
}
