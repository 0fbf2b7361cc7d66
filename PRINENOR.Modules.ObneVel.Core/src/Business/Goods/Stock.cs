/*
 * Exposes stock queries and the per-shop stock initialization steps by passing each call to one
 * data-access Stock object created in the constructor. Every public method wraps its call in
 * try/catch and rethrows a new Exception whose message is CODE_PATH, the runtime type name, the
 * method name and the inner message, so the inner exception object and its stack trace are not
 * carried along. The GetList overloads read a DataTable through the same data-access queries as
 * GetDataList and turn its rows into StockInfo entities with ConvertDataTableToEntityList. Apart
 * from that one data-access object the class holds no state.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
    public class Stock
    {
        private const string CODE_PATH = "Core.Stock.";
        /// <summary>
        /// Qualified through the DataAccess namespace because this business class has the same
        /// short name; one instance, created in the constructor, serves every method.
        /// </summary>
        private DataAccess.Goods.Stock stockObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Stock()
        {
            stockObj = new DataAccess.Goods.Stock();
        }

        /// <summary>
        /// 根据指定条件获取数据库表（topN）视图中指定记录列表
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集</returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                return stockObj.GetTopXDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // GetType().Name is the runtime type, so for a plain Stock the message reads
                // "Core.Stock.Stock.GetTopXDataList(...):" followed by the inner message, while a
                // subclass would put its own name there. topNumber is passed through without a
                // range check.
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的记录
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return stockObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的记录（分页）
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集对象</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize reach the data layer unchecked; what a page means is
                // decided there.
                return stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的总记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <returns>满足指定条件的记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return stockObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品库存列表对象
        /// </summary>
        /// <param name="sqlCondition">满足SQL语法的过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        public System.Collections.Generic.List<StockInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = stockObj.GetDataList(sqlCondition, orderBy);
                // An empty table gives an empty list rather than null; a missing mapped column
                // throws inside the conversion and is rewrapped here with the GetList prefix.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取商品库存列表对象(分页)
        /// </summary>
        /// <param name="sqlFilter">满足SQL语法的过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        public System.Collections.Generic.List<StockInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetList(...):" + ex.Message);
            }
        }

        // 将DataTable转换为实体对象列表
        private System.Collections.Generic.List<StockInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            System.Collections.Generic.List<StockInfo> list = new System.Collections.Generic.List<StockInfo>();
            // This local has the same name as the stockObj field and hides it inside this method,
            // so here stockObj is the StockInfo being filled, not the data-access object.
            StockInfo stockObj = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                stockObj = new StockInfo();
                DataRow row = dtb.Rows[i];

                // Each mapped column (RID, Shop_Code, Item_Code, Item_Name, Stock_Count) must
                // exist in the table, since indexing a DataRow by an unknown column name throws; a
                // DBNull value leaves the entity's default in place.
                if (row["RID"] != System.DBNull.Value)
                {
                    stockObj.RID = Convert.ToInt32(row["RID"]);
                }

                if (row["Shop_Code"] != System.DBNull.Value)
                {
                    stockObj.Shop_Code = row["Shop_Code"].ToString();
                }

                if (row["Item_Code"] != System.DBNull.Value)
                {
                    stockObj.Item_Code = row["Item_Code"].ToString();
                }

                if (row["Item_Name"] != System.DBNull.Value)
                {
                    stockObj.Item_Name = row["Item_Name"].ToString();
                }

                if (row["Stock_Count"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException for a value outside the Int32 range
                    // and rounds a fractional numeric value to the nearest integer with halves
                    // going to the even neighbour, so 2.5 becomes 2.
                    stockObj.Stock_Count = Convert.ToInt32(row["Stock_Count"]);
                }


                // One new StockInfo per row, added in table order, so the list keeps whatever
                // order the query's orderBy produced.
                list.Add(stockObj);
            }

            return list;
        }

        /// <summary>
        /// 检查各门店库存是否已经完成期初化（正常库存流水账开始录入的基础条件）
        /// </summary>
        /// <param name="shopCode">门店编号.</param>
        /// <param name="isInited">否已经完成期初化</param>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            try
            {
                // isInited is set only by the data-access call; if that call throws, the method
                // leaves through the rethrow and the caller never reads the flag.
                stockObj.CheckStockInitStatus(shopCode, out isInited);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".CheckStockInitStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 完成库存期初化操作
        /// </summary>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                // The data layer's result is returned unchanged; this layer adds no check on
                // shopCode or on the current init status.
                return stockObj.FinishStockInit(shopCode);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".FinishStockInit(...):" + ex.Message);
            }
        }

    }
}
