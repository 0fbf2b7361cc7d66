/*
 * Manages the device IDs attached to a stock record, on top of a data-access object created in the
 * constructor. Public Add and Delete first validate the request and gather the client IP, the
 * current time and a fixed description. They then open a TransactionWrapper and call the overload
 * that takes a SqlTransaction, which writes the device-ID row and an operation-log row under that
 * one transaction; Complete is called only when both writes succeed. The read methods pass
 * straight through to the data-access object. Every public method rethrows failures as a new
 * Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// 库存设备ID管理
    /// 更新记录：2016-06-24
    /// </summary>
    public class StockDeviceID
    {
        //定义功能操作路径，将作为错误处理信息的一部分
        private const string CODE_PATH = "Core.StockDeviceID.";

        #region 相关变量


        //定义本类的数据库操作变量
        private Core.DataAccess.Goods.StockDeviceID stockDeviceIDObj = null;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public StockDeviceID()
        {
            // Each instance owns its own data-access object, and every method below goes through
            // it. The transactional overloads hand the caller's SqlTransaction to it.
            stockDeviceIDObj = new Core.DataAccess.Goods.StockDeviceID();
        }

        #endregion

        #region 数据处理方法

        #region 添加、删除、更新

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Add(Core.Models.Goods.StockDeviceIDInfo entity, string operatorCode, string operatorName, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on success, and each false return fills it with a message meant
            // for the user.
            errorMsg = null;

            // Exceptions from the steps below are wrapped again here, including those the helper
            // methods already wrapped. A count failure therefore surfaces as
            // "Core.StockDeviceID.Add(...):Core.StockDeviceID.GetDataListCnt(...):" followed by
            // the original message. Only the message text survives, not the inner exception or its
            // type.
            try
            {
                //判断设备ID是否已经存在
                if (ExistsByID(entity.StockID, entity.DeviceID))
                {
                    // This first duplicate check covers only the same StockID. The transactional
                    // overload repeats the check across every stock row of the same item code.
                    errorMsg = "设备ID " + entity.DeviceID + " 已经存在！";
                    return false;
                }

                //判断设备ID的数量是否可以大于该商品的库存数量
                int deviceIDCnt = GetDataListCnt("StockID=" + entity.StockID.ToString());
                // The count above uses the filter "StockID=" plus the ID, so it counts the device
                // IDs already attached to this one stock row.
                decimal stockCnt = 0;  //库存数量
                //根据StockID来获取库存信息
                Core.Models.Goods.StockInfo stockInfo = new Stock().GetEntity(entity.StockID);
                // An entity with RID 0 is treated like null, as a stock record that was not found.
                if (stockInfo == null || stockInfo.RID == 0)
                {
                    errorMsg = "StockID为 " + entity.StockID.ToString() + " 的库存记录不存在！";
                    return false;
                }
                stockCnt = stockInfo.Stock_Count;
                // Adding is refused once the stored IDs reach the stock count. With Stock_Count 5
                // and 5 IDs stored, 5 >= 5 rejects a sixth, while with 4 stored the add goes on. A
                // fractional count such as 4.5 still admits a fifth ID, since 4 < 4.5.
                if (deviceIDCnt >= stockCnt)
                {
                    errorMsg = "设备ID的数量不能多于该商品的库存数量！";
                    return false;
                }


                //添加数据
                //获取公共参数
                string IP = Net.GetClientIP();
                // The IP, time and description are fixed once here and passed to the overload,
                // which copies them into the log row.
                DateTime oprDate = System.DateTime.Now;
                string oprDesc = "手工添加";

                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        // The transaction has to be started before its Transaction property is
                        // handed to the overload.
                        transWrapper.BeginTrans();

                        //添加进货单明细
                        if (Add(entity, stockInfo.Item_Code, stockInfo.Stock_Count, operatorCode, operatorName, IP, oprDate, oprDesc, transWrapper.Transaction, out errorMsg))
                        {
                            // Commit happens only after both the device-ID row and its log row
                            // were inserted.
                            transWrapper.Complete();  //提交事务
                        }
                        else
                        {
                            // On a false result Complete is not called, and errorMsg already holds
                            // the overload's message.
                            return false;
                        }

                    }
                    catch (Exception)
                    {
                        // Any exception inside the transaction rolls it back before it is rethrown
                        // to the outer catch.
                        transWrapper.Rollback();  //回滚事务
                        throw;
                    }
                    finally
                    {
                        transWrapper.Dispose();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="itemCode">商品代码</param>
        /// <param name="itemStockCount">商品库存总量</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="IP">IP</param>
        /// <param name="oprDate">操作日期</param>
        /// <param name="oprDesc">操作描述</param>
        /// <param name="trans">数据库事务</param>
        /// <param name="errorMsg">输出错误信息</param>
        /// <param name="args">附加参数</param>
        /// <returns></returns>
        public bool Add(Core.Models.Goods.StockDeviceIDInfo entity, string itemCode, decimal itemStockCount, string operatorCode, string operatorName, string IP, DateTime oprDate, string oprDesc, SqlTransaction trans, out string errorMsg, params object[] args)
        {
            // This overload neither commits nor rolls back. The caller owns trans and decides from
            // the return value.
            errorMsg = null;

            //判断设备ID是否已经存在
            string sqlCmd = "SELECT Shop_Code FROM " + PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix + "ChargeItem_Stock stock INNER JOIN " + PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix + "ChargeItem_Stock_DeviceIDs deviceID ON stock.RID=deviceID.StockID WHERE Item_Code='" + EscapeSqlValue(itemCode) + "' AND DeviceID='" + EscapeSqlValue(entity.DeviceID) + "'";
            // The query joins stock rows to their device IDs and matches on item code and device
            // ID. A device ID is therefore refused if it is attached to any stock row of the same
            // item, not only to this StockID. Both values have their single quotes doubled first.
            // Because the query runs inside trans, rows written earlier in the same transaction
            // are also found.
            DataTable dataTableDeviceID = DBUtils.ExecuteDataSet(sqlCmd, trans).Tables[0];
            if (dataTableDeviceID != null && dataTableDeviceID.Rows.Count > 0)
            {
                // Only the first matching row is used to name the shop that already holds the ID.
                string shopCode = dataTableDeviceID.Rows[0]["Shop_Code"].ToString();
                // The shop code is the fallback label when the Shops table has no matching row.
                string shopName = shopCode;
                sqlCmd = "SELECT Shop_Name FROM " + PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix + "Shops WHERE Shop_Code='" + EscapeSqlValue(shopCode) + "'";
                DataTable dataTableShop = DBUtils.ExecuteDataSet(sqlCmd, trans).Tables[0];
                if (dataTableShop != null && dataTableShop.Rows.Count > 0)
                {
                    shopName = dataTableShop.Rows[0]["Shop_Name"].ToString();
                }
                errorMsg = "设备ID‘" + entity.DeviceID + "’已存在（门店 " + shopName + " ）！";
                return false;
            }

            //添加记录
            if (!stockDeviceIDObj.Insert(entity, trans))
            {
                // An insert failure returns before any log row is written.
                errorMsg = "添加库存设备ID失败！";
                return false;
            }

            //添加操作记录
            Core.Models.Goods.StockDeviceIDOprLogInfo log = new Core.Models.Goods.StockDeviceIDOprLogInfo();
            // The log row takes the device ID and stock ID from the entity, and the operator,
            // time, description and IP from the parameters.
            log.DeviceID = entity.DeviceID;
            log.StockID = entity.StockID;
            log.Operator_Code = operatorCode;
            log.Operator_Name = operatorName;
            log.Opr_Date = oprDate;
            log.Opr_Desc = oprDesc;
            log.Opr_IP = IP;
            // The log is written through a new data-access object but with the same trans, so a
            // commit keeps both rows or neither.
            if (!new Core.DataAccess.Goods.StockDeviceIDOprLog().Insert(log, trans))
            {
                errorMsg = "添加库存设备ID操作日志失败！";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="rID">记录编号</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int rID, string operatorCode, string operatorName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                #region 判断是否存在

                // The record is read by RID only to get its StockID and DeviceID; the deletion
                // itself is keyed on that pair.
                Core.Models.Goods.StockDeviceIDInfo entity = GetEntity(rID);
                // A null result or RID 0 means the record is already gone, and nothing is deleted
                // or logged.
                if (entity == null || entity.RID == 0)
                {
                    errorMsg = "该设备ID不存在或已删除！";
                    return false;
                }

                #endregion

                #region 仓储部业务

                //获取公共参数
                string IP = Net.GetClientIP();
                DateTime oprDate = System.DateTime.Now;
                // This fixed description is stored in the log for deletes made through this
                // method.
                string oprDesc = "手工删除";

                using (TransactionWrapper transWrapper = new TransactionWrapper())
                {
                    try
                    {
                        transWrapper.BeginTrans();


                        //删除
                        if (Delete(entity.StockID, entity.DeviceID, operatorCode, operatorName, IP, oprDate, oprDesc, transWrapper.Transaction, out errorMsg))
                        {
                            // Commit happens only after both the delete and its log row succeeded.
                            transWrapper.Complete();  //提交事务
                        }
                        else
                        {
                            // On a false result Complete is not called, and errorMsg holds the
                            // overload's message.
                            return false;
                        }

                    }
                    catch (Exception)
                    {
                        // Any exception inside the transaction rolls it back before it is
                        // rethrown.
                        transWrapper.Rollback();  //回滚事务
                        throw;
                    }
                    finally
                    {
                        transWrapper.Dispose();
                    }
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="stockID">库存ID</param>
        /// <param name="deviceID">设备ID</param>
        /// <param name="operatorCode">操作员代码</param>
        /// <param name="operatorName">操作员姓名</param>
        /// <param name="IP">IP</param>
        /// <param name="oprDate">操作日期</param>
        /// <param name="oprDesc">操作描述</param>
        /// <param name="trans">数据库事务</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Delete(int stockID, string deviceID, string operatorCode, string operatorName, string IP, DateTime oprDate, string oprDesc, SqlTransaction trans, out string errorMsg, params object[] args)
        {
            // The delete and the log insert below share the caller's trans, and this method does
            // not commit it. A failed delete returns false before the log is written.
            errorMsg = null;

            //删除记录
            if (!stockDeviceIDObj.DeleteByDeviceID(stockID, deviceID, trans))
            {
                errorMsg = "删除库存设备ID失败！";
                return false;
            }

            //添加操作记录
            Core.Models.Goods.StockDeviceIDOprLogInfo log = new Core.Models.Goods.StockDeviceIDOprLogInfo();
            // The log entry records the removed pair, so a delete leaves a record even after the
            // device-ID row is gone.
            log.DeviceID = deviceID;
            log.StockID = stockID;
            log.Operator_Code = operatorCode;
            log.Operator_Name = operatorName;
            log.Opr_Date = oprDate;
            log.Opr_Desc = oprDesc;
            log.Opr_IP = IP;
            if (!new Core.DataAccess.Goods.StockDeviceIDOprLog().Insert(log, trans))
            {
                errorMsg = "添加库存设备ID操作日志失败！";
                return false;
            }

            return true;
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <param name="oldName">原始名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(Core.Models.Goods.StockDeviceIDInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Unlike Add and Delete, an update runs outside a transaction, writes no log row
                // and makes no duplicate or stock-count check. The result is whatever the
                // data-access update returns.
                return stockDeviceIDObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }

        #endregion

        #region 读取相关

        /// <summary>
        /// 根据第一主键判断库存设备ID是否存在
        /// </summary>
        /// <param name="stockID">库存ID</param>
        /// <param name="deviceID">设备ID</param>
        /// <returns>true表示存在</returns>
        public bool ExistsByID(int stockID, string deviceID)
        {
            try
            {
                // Matches on the pair of StockID and DeviceID, as used by Add's first duplicate
                // check.
                return stockDeviceIDObj.ExistsByID(stockID, deviceID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据记录ID得到数据实体
        /// </summary>
        /// <param name="rID">记录ID</param>
        /// <returns></returns>
        public Core.Models.Goods.StockDeviceIDInfo GetEntity(int rID)
        {
            try
            {
                // Add and Delete treat a null result, or one with RID 0, as not found.
                return stockDeviceIDObj.GetEntity(rID);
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
                // This layer passes sqlFilter and orderBy on unchanged as SQL text. Add builds its
                // filter as "StockID=" plus the ID.
                return stockDeviceIDObj.GetDataList(sqlFilter, orderBy);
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
                return stockDeviceIDObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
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
                // Add compares this count with the stock record's Stock_Count to cap the number of
                // IDs.
                return stockDeviceIDObj.GetDataListCnt(sqlFilter);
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
        public List<Core.Models.Goods.StockDeviceIDInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // The query is unpaged, so every matching row is loaded before it is converted.
                DataTable dtb = stockDeviceIDObj.GetDataList(sqlFilter, orderBy);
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
        public List<Core.Models.Goods.StockDeviceIDInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockDeviceIDObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Only the requested page of rows is converted, one entity per row in table order.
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
                return stockDeviceIDObj.GetTopXDataList(topNum, sqlFilter, orderBy);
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
        private List<Core.Models.Goods.StockDeviceIDInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                List<Core.Models.Goods.StockDeviceIDInfo> lst = new List<Core.Models.Goods.StockDeviceIDInfo>();
                Core.Models.Goods.StockDeviceIDInfo entity = null;
                // An empty table yields an empty list. A null table throws on Rows and is rethrown
                // with this method's name.
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new Core.Models.Goods.StockDeviceIDInfo();

                    DataRow row = dtb.Rows[i];

                    #region 数据转换

                    // Row mapping is delegated to the data-access object, so these lists and
                    // ConvertDataRowToEntity produce the same entities.
                    entity = stockDeviceIDObj.ConvertDataRowToEntity(row);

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
        public Core.Models.Goods.StockDeviceIDInfo ConvertDataRowToEntity(DataRow row)
        {
            try
            {
                return stockDeviceIDObj.ConvertDataRowToEntity(row);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example A'1 becomes A''1, and null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
        #endregion
    }
}
