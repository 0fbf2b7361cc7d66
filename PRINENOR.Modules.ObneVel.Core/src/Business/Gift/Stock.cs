/*
 * Business layer for gift stock, keyed by shop and item. Each public method forwards to one
 * data-access Stock object built in the constructor. The list methods map the returned DataTables
 * into StockInfo objects. A shop's stock has an initialization state, which the caller can query
 * and then mark as finished through the data layer. Every method catches any exception and throws
 * a new Exception whose message is a location prefix plus the original message.
 */
using System;
using System.Collections.Generic;
using System.Data;
namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 【业务处理】库存
    /// </summary>
    public class Stock
    {
        /// <summary>
        /// Prefix for wrapped error messages, so a failed lookup reads
        /// "Core.Stock.Stock.GetEntity(...):" followed by the caught message.
        /// </summary>
        const string CODE_PATH = "Core.Stock.";

        /// <summary>
        /// Data-access object shared by every call on this instance. It is created once in the
        /// constructor.
        /// </summary>
        DataAccess.Gift.Stock stockObj = null;

        public Stock()
        {
            stockObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Gift.Stock();
        }

        /// <summary>
        /// 获取Entity
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public Model.Gift.StockInfo GetEntity(string shopCode, string itemCode)
        {
            try
            {
                // Fetches a single record by the shop code and the item code together.
                return stockObj.GetEntity(shopCode, itemCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【库存浏览】使用topNumber，sqlFilter，orderBy获取前若干条DataTable
        /// </summary>
        /// <param name="topNumber"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // The top count, filter and sort strings are passed through unchanged. This layer
                // does not limit topNumber.
                return stockObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【库存浏览】使用sqlCondition，orderBy获取DataTable
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Unpaged form of the query. The GetList overload with the same parameters
                // converts this table into entities.
                return stockObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【库存浏览】使用currPage, pageSize, sqlFilter, orderBy获取DataTable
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
                // The page number and page size go to the data layer as given, with no range check
                // here.
                return stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【库存浏览】使用sqlFilter条件的字符串获取总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Uses the same filter string as the paged GetDataList, so a caller can work out
                // the page count for the same rows.
                return stockObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【库存浏览】使用sqlCondition，orderBy获取返回对象列表
        /// </summary>
        /// <param name="sqlCondition"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.StockInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Conversion runs inside this try, so a bad value in a row is reported as a
                // GetList error carrying this prefix.
                DataTable tbl = stockObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(tbl);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 【库存浏览】使用currPage, pageSize, sqlFilter, orderBy获取返回对象列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.StockInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Converts only the requested page of rows.
                DataTable tbl = stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(tbl);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 转换DataTable到EntityList
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.Gift.StockInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Creates one StockInfo per row, in row order. An empty table gives an empty list.
            // Every named column must be present, or the DataRow indexer throws.
            List<Model.Gift.StockInfo> list = new List<PRINENOR.Modules.ObneVel.Core.Model.Gift.StockInfo>();
            Model.Gift.StockInfo tempEntity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                tempEntity = new PRINENOR.Modules.ObneVel.Core.Model.Gift.StockInfo();

                DataRow dr = dtb.Rows[i];
                // A DBNull value leaves RID at the entity's default. Otherwise Convert.ToInt32
                // throws FormatException for text that is not a number and OverflowException for a
                // value outside the Int32 range. Either exception is caught and rethrown by the
                // calling GetList.
                if (dr["RID"] != System.DBNull.Value)
                {
                    tempEntity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != System.DBNull.Value)
                {
                    // The shop and item codes are copied as text and together identify which
                    // shop's stock of which item the row holds.
                    tempEntity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Item_Code"] != System.DBNull.Value)
                {
                    tempEntity.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != System.DBNull.Value)
                {
                    // The item name is copied as text, so the list is readable without a separate
                    // item lookup.
                    tempEntity.Item_Name = dr["Item_Name"].ToString();
                }
                if (dr["Stock_Count"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 rounds a fractional count to the nearest whole number, with
                    // halves going to the even number. For example, 2.5 becomes 2 and 3.5 becomes
                    // 4.
                    tempEntity.Stock_Count = Convert.ToInt32(dr["Stock_Count"]);
                }

                list.Add(tempEntity);
            }

            return list;
        }

        /// <summary>
        /// 查询库存是否已经初始化
        /// </summary>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            try
            {
                // The out value is handed straight to the data layer, which must assign it. If
                // that call throws, this method rethrows, so the caller never reads a value.
                stockObj.CheckStockInitStatus(shopCode, out isInited);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.CheckStockInitStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成库存的初始化
        /// </summary>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                // Returns the data layer's result unchanged. Nothing here links this call to
                // CheckStockInitStatus, so a caller that needs the current state must query it
                // separately first.
                return stockObj.FinishStockInit(shopCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.FinishStockInit(...):" + ex.Message);
            }
        }
    }
}
