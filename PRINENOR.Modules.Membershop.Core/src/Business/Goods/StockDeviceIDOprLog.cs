/*
 * Reads the device-ID operation-log records, the rows that StockDeviceID's Add and Delete insert
 * through the same data-access class. A data-access object is created in the constructor, and each
 * public method passes its arguments straight to it. Any failure is rethrown as a new Exception
 * whose message starts with CODE_PATH and the method name, keeping only the original message. The
 * list methods fetch a DataTable and convert it row by row with the data-access object's own row
 * mapping. No insert, update or delete is offered here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 库存设备ID操作日志
    /// 更新记录：2016-06-24
    /// </summary>
    public class StockDeviceIDOprLog
    {
        //定义功能操作路径，将作为错误处理信息的一部分
        private const string CODE_PATH = "Core.StockDeviceIDOprLog.";

        #region 相关变量


        //定义本类的数据库操作变量
        private Core.DataAccess.Goods.StockDeviceIDOprLog stockDeviceIDOprLogObj = null;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public StockDeviceIDOprLog()
        {
            // All reads below go through this one object, and none of them takes a SqlTransaction.
            stockDeviceIDOprLogObj = new Core.DataAccess.Goods.StockDeviceIDOprLog();
        }

        #endregion

        #region 数据处理方法

        #region 读取相关

        /// <summary>
        /// 根据记录ID判断数据是否存在
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <returns>true表示存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                // Looks up a single log entry by its record number RID.
                return stockDeviceIDOprLogObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据代码判断数据是否存在
        /// </summary>
        /// <param name="operator_Name">Operator_Name代码</param>
        /// <returns>true表示存在</returns>
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                // The argument is passed on unchanged. StockDeviceID fills each log's
                // Operator_Name from the operatorName given to its Add and Delete.
                return stockDeviceIDOprLogObj.ExistsByName(operator_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据记录ID得到数据实体
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns></returns>
        public Core.Models.Goods.StockDeviceIDOprLogInfo GetEntity(int rID)
        {
            try
            {
                // Rethrown failures carry the prefix "Core.StockDeviceIDOprLog.GetEntity(...):" in
                // front of the original message.
                return stockDeviceIDOprLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录列表
        /// </summary>
        /// <param name="sqlFilter">sql条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and sort text reach the data-access object unchanged, so any quoting of
                // values inside sqlFilter is left to the caller.
                return stockDeviceIDOprLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录列表，带分页
        /// </summary>
        /// <param name="currPage">当前页ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">sql条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are handed on as given, with no range check at this level.
                return stockDeviceIDOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取记录数目
        /// </summary>
        /// <param name="sqlFilter">sql条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count uses the same filter text as GetDataList, so it can size the pages
                // requested above.
                return stockDeviceIDOprLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过SQL获取数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public List<Core.Models.Goods.StockDeviceIDOprLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // The query is unpaged, so every matching log row is loaded before it is
                // converted.
                DataTable dtb = stockDeviceIDOprLogObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过SQL获取数据列表，带分页
        /// </summary>
        /// <param name="currPage">当前页ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public List<Core.Models.Goods.StockDeviceIDOprLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Only the requested page is converted, one entity per row in table order.
                DataTable dtb = stockDeviceIDOprLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取前topNum项记录
        /// </summary>
        /// <param name="topNum">前topNum项记录</param>
        /// <param name="sqlFilter">sql条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum limits the rows returned by the data-access query.
                return stockDeviceIDOprLogObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转换为实体对象
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Core.Models.Goods.StockDeviceIDOprLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<Core.Models.Goods.StockDeviceIDOprLogInfo> lst = new List<Core.Models.Goods.StockDeviceIDOprLogInfo>();
                Core.Models.Goods.StockDeviceIDOprLogInfo entity = null;
                // An empty table yields an empty list. A null table throws on Rows and is rethrown
                // with this method's name.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new Core.Models.Goods.StockDeviceIDOprLogInfo();

                    DataRow row = dtb.Rows[i];

                    #region 数据转换

                    // Row mapping is delegated to the data-access object, so these lists and
                    // ConvertDataRowToEntity produce the same entities.
                    entity = stockDeviceIDOprLogObj.ConvertDataRowToEntity(row);

                    #endregion

                    lst.Add(entity);
                }
                return lst;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataRow代表的一条记录转换为一个实体对象
        /// </summary>
        /// <param name="row">一行记录</param>
        /// <returns></returns>
        public Core.Models.Goods.StockDeviceIDOprLogInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                // A row whose columns don't fit the mapping fails inside the data-access object
                // and is rethrown here with this method's name.
                return stockDeviceIDOprLogObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
