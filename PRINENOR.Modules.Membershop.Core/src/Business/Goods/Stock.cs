/*
 * Exposes stock records and their detail rows through two data-access objects that the constructor
 * creates and every call reuses. Most methods work on the stock table, and the GetStockDetail
 * group queries the detail table. Each public method forwards its arguments inside a try block and
 * rethrows any failure as a plain Exception, whose message is a method-specific prefix followed by
 * the inner message. List methods fetch a DataTable and map its rows to StockInfo objects.
 * RefreshStockAmount links the two sides: it reads the latest total for rows under one
 * Master_StockID and writes that total back onto the stock record.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;

using PRINENOR.Modules.Membershop.Core.Models.Goods;
using StockDao = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.Stock;
using StockDetailDao = PRINENOR.Modules.Membershop.Core.DataAccess.Goods.StockDetail;

#endregion

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{

    /// <summary>
    /// 库存类
    /// </summary>
    public class Stock
    {
        #region ====属性及构造====

        private const string CODE_PATH = "Core.Stock.";

        /// <summary>
        /// 库存
        /// </summary>
        private StockDao stockObj;

        /// <summary>
        /// 库存明细
        /// </summary>
        private StockDetailDao stockDetailObj;

        /// <summary>
        /// Both data-access objects are built once here and kept for the instance's whole lifetime;
        /// nothing else in the class assigns them.
        /// </summary>
        public Stock()
        {
            stockObj = new StockDao();
            stockDetailObj = new StockDetailDao();
        }

        #endregion

        #region ====获取库存信息（GetXXX）====

        /// <summary>
        /// 根据库存信息ID获取库存实体
        /// </summary>
        /// <param name="stockID"></param>
        /// <returns></returns>
        public StockInfo GetEntity(int stockID)
        {
            // Whatever the data layer returns for an unknown ID, null included, goes back
            // unchanged; only a thrown exception is rewrapped.
            try
            {
                return stockObj.GetEntity(stockID);
            }
            catch (Exception ex)
            {
                // The new exception carries only the prefixed text, such as
                // "Core.Stock.Stock.GetEntity(...):" followed by the inner message, and the
                // original exception is not kept as InnerException.
                throw new Exception("Core.Stock.Stock.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取前几条库存记录直接返回表
        /// </summary>
        /// <param name="topNumber"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // topNumber, filter and ordering are forwarded without checks, so how a zero or
                // negative count behaves is up to the data layer.
                return stockObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取库存记录直接返回表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return stockObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 支持分页取得库存表记录
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging arguments pass straight through, and the data layer decides page
                // numbering and any range checks.
                return stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取库存记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count takes the same filter text as GetDataList, so callers can pair it with
                // the paged overloads to work out a page count.
                return stockObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得一个库存数据列表
        /// </summary>
        /// <param name="sqlCondition">条件，如ITEM_CODE='10001'</param>
        /// <param name="orderBy">排序，如ID ASC</param>
        /// <returns></returns>
        public List<StockInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // This runs the same unpaged query as GetDataList and then maps each row to an
                // entity.
                DataTable dtb = stockObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 支持分页按条件获取库存记录
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public List<StockInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将DataTable转化为实体类集合，该DataTable需要用指定列名称来包含实体类属性
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<StockInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<StockInfo> lstStockInfo = new List<StockInfo>();
            #region

            StockInfo info =null;
            // Zero rows give an empty list, never null. A null table throws here, and the calling
            // GetList wraps that exception.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new StockInfo();
                DataRow dr = dtb.Rows[i];
                // Every column named below must exist in the result set, or the DataRow indexer
                // throws. A DBNull value leaves that property at the default StockInfo gives it.
                if (dr["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric column type the provider returns, but it
                    // throws on a value outside the Int32 range.
                    info.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    info.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Item_Code"] != DBNull.Value)
                {
                    info.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != DBNull.Value)
                {
                    info.Item_Name = dr["Item_Name"].ToString();
                }

                if (dr["Stock_Count"] != DBNull.Value)
                {
                    // Count and amount go through Convert.ToDecimal, so integer or floating-point
                    // columns are accepted as well.
                    info.Stock_Count = Convert.ToDecimal(dr["Stock_Count"]);
                }
                if (dr["Stock_Amount"] != DBNull.Value)
                {
                    info.Stock_Amount = Convert.ToDecimal(dr["Stock_Amount"]);
                }
                if (dr["Stock_Status"] != DBNull.Value)
                {
                    info.Stock_Status = dr["Stock_Status"].ToString();
                }
                if (dr["Lock_Desc"] != DBNull.Value)
                {
                    info.Lock_Desc = dr["Lock_Desc"].ToString();
                }
                if (dr["Stock_Amount_Refresh_Date"] != DBNull.Value)
                {
                    // If the provider returns this column as a string, it must parse as a date in
                    // the current culture.
                    info.Stock_Amount_Refresh_Date = Convert.ToDateTime(dr["Stock_Amount_Refresh_Date"]);
                }
                if (dr["Stock_Amount_Refresh_Operator_Code"] != DBNull.Value)
                {
                    info.Stock_Amount_Refresh_Operator_Code = dr["Stock_Amount_Refresh_Operator_Code"].ToString();
                }
                if (dr["Stock_Amount_Refresh_Operator_Name"] != DBNull.Value)
                {
                    info.Stock_Amount_Refresh_Operator_Name = dr["Stock_Amount_Refresh_Operator_Name"].ToString();
                }

                lstStockInfo.Add(info);
            }

            #endregion
            return lstStockInfo;
        }

        #endregion

        /// <summary>
        /// 刷新库存金额，库存明细有变更后要调用该方法
        /// </summary>
        /// <param name="stockID">库存ID</param>
        /// <param name="refreshOperatorCode">操作人编码</param>
        /// <param name="refreshOperatorName">操作人姓名</param>
        /// <param name="totalAmount">返回刷新后的总金额</param>
        public void RefreshStockAmount(int stockID, string refreshOperatorCode, string refreshOperatorName, out decimal totalAmount)
        {
            // totalAmount is an out parameter, so the caller's variable is zeroed before any work.
            // On success the data layer's out value replaces the zero.
            totalAmount = 0.0M;
            try
            {
                // The integer is concatenated into the filter text, so stockID 42 gives
                // "Master_StockID=42", the same column the detail queries filter on.
                string sqlFilter = "Master_StockID=" + stockID;
                this.stockObj.GetTheLatestTotalStockAmount(sqlFilter, out totalAmount);

                // The total is read first and then written back, stamped with DateTime.Now (local
                // time) and the given operator. If the read throws, the update is never attempted.
                this.stockObj.UpdateStockAmount(stockID, totalAmount, DateTime.Now, refreshOperatorCode, refreshOperatorName);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.RefreshStockAmount(...):" + ex.Message);
            }
        }

        #region ====检测及更新库存初始化状态（XX）====

        /// <summary>
        /// 检测库存初始化状态
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="isInited"></param>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            try
            {
                // The data layer assigns isInited; on failure the method throws, so no status is
                // returned.
                this.stockObj.CheckStockInitStatus(shopCode, out isInited);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.CheckStockInitStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成库存初始化
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                return this.stockObj.FinishStockInit(shopCode);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.FinishStockInit(...):" + ex.Message);
            }
        }
        #endregion

        #region ====库存锁定与释放（XX）====

        /// <summary>
        /// 锁定库存
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="itemCode"></param>
        /// <param name="lockDesc"></param>
        /// <returns></returns>
        public bool LockStock(string shopCode, string itemCode, string lockDesc)
        {
            try
            {
                // Locking is keyed on the shop and item code together, and the data layer's bool
                // is returned unchanged.
                return this.stockObj.LockStock(shopCode, itemCode, lockDesc);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.LockStock(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 释放库存
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public bool ReleaseStock(string shopCode, string itemCode)
        {
            try
            {
                // Release takes the same shop and item code pair that LockStock uses.
                return this.stockObj.ReleaseStock(shopCode, itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.ReleaseStock(...):" + ex.Message);
            }
        }
        #endregion

        #region ====库存明细相关操作（GetStockDetailXXX）====

        /// <summary>
        /// 获取指定库存ID的库存明细记录直接返回表
        /// </summary>
        /// <param name="masterStockID"></param>
        /// <returns></returns>
        public DataTable GetStockDetailDataList(int masterStockID)
        {
            try
            {
                // Filter and ordering are fixed: every detail row of one stock record, sorted by
                // spec code ascending. For example, ID 7 gives "Master_StockID=7".
                string sqlFilter = "Master_StockID=" + masterStockID;
                string orderBy = "Item_SpecCode ASC";
                return stockDetailObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetStockDetailDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取指定主库存ID的库存明细记录直接返回表，分页
        /// </summary>
        /// <param name="masterStockID"></param>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetStockDetailDataList(int masterStockID, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                string masterFilter = "Master_StockID=" + masterStockID;
                // A null or empty filter yields only the master condition. Otherwise the caller's
                // text is appended without parentheses, so ID 7 with "Item_Code='10001'" gives
                // "Master_StockID=7 AND Item_Code='10001'". Because SQL binds AND before OR, a
                // caller filter with a top-level OR needs its own parentheses to stay limited to
                // this ID.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = masterFilter + " AND " + sqlFilter;
                }
                else
                {
                    sqlFilter = masterFilter;
                }
                return stockDetailObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetStockDetailDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  获取库存明细记录直接返回表，分页
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetStockDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Unlike the overload above, this one adds no master-ID condition, so the caller's
                // filter alone decides which detail rows come back.
                return stockDetailObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.Stock.GetStockDetailDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件，获取库存明细记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetStockDetailDataListCnt(string sqlFilter)
        {
            try
            {
                // The count runs on the detail table. To match the master-scoped paged overload,
                // callers must put the Master_StockID condition into the filter themselves.
                return stockDetailObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception("Core.Stock.GetStockDetailDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
