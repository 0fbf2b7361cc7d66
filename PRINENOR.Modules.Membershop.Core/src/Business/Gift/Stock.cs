/*
 * Gives callers stock records for a shop and item by passing every query and the
 * stock-initialisation calls to a data-access Stock object created along with this one. Results
 * come back as a DataTable, a single StockInfo or a row count. The GetList overloads run the same
 * table queries and pass the table through ConvertDataTableToEntityList to build typed entities.
 * Every public method catches any exception and rethrows a plain Exception whose message starts
 * with a location path.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.Membershop.Core.DataAccess.Gift;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.Business.Gift
{
    /// <summary>
    /// 库存处理类
    /// </summary>
    public class Stock
    {
        /// <summary>
        /// Prefix for rethrown messages; with the class and method appended, a failure in GetEntity
        /// reads "Core.Stock.Stock.GetEntity(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Stock.";

        /// <summary>
        /// One data-access instance, built in the constructor and used by every method for the life
        /// of this object.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.Stock stockObj;

        /// <summary>
        /// 库存处理类构造函数
        /// </summary>
        public Stock()
        {
            stockObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.Stock();
        }

        #region 根据条件查询数据
        /// <summary>
        /// 根据主键取得实体
        /// <para>shopCode 门店编码</para>
        /// <para>itemCode 商品编码</para>
        /// </summary>
        /// <returns>库存信息类</returns>
        public StockInfo GetEntity(string shopCode, string itemCode)
        {
            try
            {
                return stockObj.GetEntity(shopCode, itemCode);
            }
            catch (Exception ex)
            {
                // The new Exception has no inner exception, so the original exception type and
                // stack trace are dropped and only the message text reaches the caller.
                throw new Exception(CODE_PATH + "Stock.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 库存查询

        /// <summary>
        /// 获取前X条数据
        /// </summary>
        /// <param name="topNumber">前多少条记录</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>数据列表</returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // topNumber, the filter and the order text are handed on without any check here.
                return stockObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件取得数据列表
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return stockObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取分页数据列表
        /// <para>currPage 当前页码</para>
        /// <para>pageSize 每页记录数</para>
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values go through unchecked; GetDataListCnt takes the same filter, so the
                // total row count for a paged view is fetched by a separate call.
                return stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取数据行数
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// </summary>
        /// <param name="sqlFilter">SQL条件</param>
        /// <returns>数据集行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count comes from its own query, so it can differ from a list fetched earlier
                // if rows change between the two calls.
                return stockObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据条件查询数据集
        /// <summary>
        /// 根据条件取得实体列表
        /// <para>sqlCondition 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        public List<StockInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // This is the same unpaged query as GetDataList, followed by row mapping; a
                // mapping failure is also rethrown with the GetList path.
                DataTable dtb = stockObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取分页实体列表
        /// <para>currPage 当前页码</para>
        /// <para>pageSize 每页记录数</para>
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        public List<StockInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将数据集转换为实体列表
        /// </summary>
        private List<StockInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A table with no rows gives an empty list. A new entity is made for each row, so no
            // two list entries share an object.
            List<StockInfo> lst = new List<StockInfo>();
            StockInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new StockInfo();
                DataRow dr = dtb.Rows[i];
                // A DBNull column leaves the property at its default instead of failing in the
                // conversion. A column missing from the table makes the DataRow indexer throw
                // ArgumentException, which GetList wraps.
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Item_Code"] != DBNull.Value)
                {
                    entity.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != DBNull.Value)
                {
                    entity.Item_Name = dr["Item_Name"].ToString();
                }
                if (dr["Stock_Count"] != DBNull.Value)
                {
                    // Stock_Count passes through Convert.ToInt32 before becoming decimal, so a
                    // numeric fraction is rounded to the nearest whole number with ties to even:
                    // 3.7 becomes 4 and 2.5 becomes 2. A value outside the int range throws
                    // OverflowException.
                    entity.Stock_Count = (decimal)Convert.ToInt32(dr["Stock_Count"]);
                }
                if (dr["Stock_Status"] != DBNull.Value)
                {
                    entity.Stock_Status = dr["Stock_Status"].ToString();
                }
                if (dr["Lock_Desc"] != DBNull.Value)
                {
                    entity.Lock_Desc = dr["Lock_Desc"].ToString();
                }
                // Entries are added in table order, so the list keeps the ordering from orderBy.
                lst.Add(entity);
            }
            return lst;
        }
        #endregion

        #region 库存初始化

        /// <summary>
        /// 检查门店初始化库存状态，用于判断是否允许入库操作以及盘点
        /// <para>shopCode:门店编码</para>
        /// <para>isInited:是否已经初始化</para>
        /// </summary>
        public void CheckStockInitStatus(string shopCode,out bool isInited)
        {
            try
            {
                // isInited is set only by the data-access call. When that call throws, the wrapped
                // exception propagates and the flag should not be read.
                stockObj.CheckStockInitStatus(shopCode,out isInited);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.CheckStockInitStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 初始化库存
        /// </summary>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                // The data layer's boolean is returned as-is. A false result carries no message
                // here; only failures that throw come back wrapped with a path.
                return stockObj.FinishStockInit(shopCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.FinishStockInit(...):" + ex.Message);
            }
        }

        #endregion
    }
}
