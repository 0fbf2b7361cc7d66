/*
 * Wraps the gift stock-book data-access object and turns its query results into StockBookInfo
 * entities. Every public method forwards to one private data-access instance made in the
 * constructor and keeps no other state. Any exception from that layer is rethrown as a new
 * Exception whose message starts with this class's CODE_PATH. The GetList overloads take the same
 * DataTable that GetDataList returns and map each row into a StockBookInfo field by field,
 * skipping database nulls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Transactions;

namespace PRINENOR.Modules.ObneVel.Core.Business.Gift
{
    /// <summary>
    /// 开账单的基本操作（开账单相当于是入库单）
    /// </summary>
    public class StockBook
    {
        #region 变量以及构造器

        /// <summary>
        /// Prefix for every rethrown error message, so a failure reads like
        /// "Core.StockBook.StockBook.GetEntity(...):" followed by the inner message text.
        /// </summary>
        private const string CODE_PATH = "Core.StockBook.";

        /// <summary>
        /// The single data-access instance that all queries in this class go through. It is created
        /// once per StockBook object and never replaced.
        /// </summary>
        private DataAccess.Gift.StockBook stockBookObj;

        public StockBook()
        {
            stockBookObj = new DataAccess.Gift.StockBook();
        }

        #endregion

        #region 获得单个对象实体
        /// <summary>
        /// 获得单个对象实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public Model.Gift.StockBookInfo GetEntity(int rID)
        {
            try
            {
                return stockBookObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                // Only the inner exception's message text is copied into the new exception, so
                // callers see the method tag and the original message together.
                throw new Exception(CODE_PATH + "StockBook.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取数据列表
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Passes the filter and sort text straight through. This class does not check,
                // escape or change either string.
                return stockBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据分页、筛选和排序信息获取商品开账单列表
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
                // Paged variant. The page number and page size are handed to the data-access layer
                // unchanged, and no range check happens here.
                return stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取记录条数
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Meant to go with the paged GetDataList call. Give it the same sqlFilter so the
                // total count matches the filtered rows being paged.
                return stockBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion 

        #region 获取商品开账单列表

        /// <summary>
        /// 获取商品开账单列表
        /// </summary>
        /// <returns></returns>
        public List<Model.Gift.StockBookInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Reuses the unpaged DataTable query and converts it, so the filter and order
                // rules are the same as in GetDataList(string, string).
                DataTable dtb = stockBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页、筛选和排序信息获取商品开账单列表
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Model.Gift.StockBookInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Same conversion as the unpaged GetList, applied to a single page of rows.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 把数据列表转换成实体对象列表（与数据库的字段名保持一致）
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<Model.Gift.StockBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list, never null. Each row becomes exactly one new
            // entity, in the table's row order.
            List<Model.Gift.StockBookInfo> items = new List<Model.Gift.StockBookInfo>();
            Model.Gift.StockBookInfo item = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                item = new Model.Gift.StockBookInfo();
                #region 合并赋值
                DataRow row = dtb.Rows[i];
                // Every column is read by name, so the table must contain all of these columns.
                // The DataRow indexer throws for a missing column, and the caller's catch block
                // wraps that error. A column holding DBNull leaves the property at the model's
                // default value.
                if (row["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws if a value cannot be read as an integer. Such a
                    // failure also surfaces through the wrapping catch in GetList.
                    item.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Stock_ID"] != DBNull.Value)
                {
                    item.Stock_ID = Convert.ToInt32(row["Stock_ID"]);
                }
                if (row["Storage_Code"] != DBNull.Value)
                {
                    item.Storage_Code = row["Storage_Code"].ToString();
                }
                if (row["Storage_Name"] != DBNull.Value)
                {
                    item.Storage_Name = row["Storage_Name"].ToString();
                }
                if (row["Item_Code"] != DBNull.Value)
                {
                    item.Item_Code = row["Item_Code"].ToString();
                }

                if (row["Item_Name"] != DBNull.Value)
                {
                    item.Item_Name = row["Item_Name"].ToString();
                }

                if (row["Unit"] != DBNull.Value)
                {
                    item.Unit = row["Unit"].ToString();
                }
                if (row["Price"] != DBNull.Value)
                {
                    // All monetary and quantity columns go through Convert.ToDecimal, so numeric
                    // database types of any width are accepted.
                    item.Price = Convert.ToDecimal(row["Price"]);
                }
                if (row["This_Quantity"] != DBNull.Value)
                {
                    // This_Quantity, Pre_Quantity and After_Quantity are copied as they are. No
                    // check is made here that the before, this and after quantities agree with
                    // each other.
                    item.This_Quantity = Convert.ToDecimal(row["This_Quantity"]);
                }

                if (row["Pre_Quantity"] != DBNull.Value)
                {
                    item.Pre_Quantity = Convert.ToDecimal(row["Pre_Quantity"]);
                }

                if (row["After_Quantity"] != DBNull.Value)
                {
                    item.After_Quantity = Convert.ToDecimal(row["After_Quantity"]);
                }
                if (row["Amount"] != DBNull.Value)
                {
                    item.Amount = Convert.ToDecimal(row["Amount"]);
                }
                if (row["Direction"] != DBNull.Value)
                {
                    item.Direction = row["Direction"].ToString();
                }
                if (row["Class_Code"] != DBNull.Value)
                {
                    item.Class_Code = row["Class_Code"].ToString();
                }

                if (row["Class_Name"] != DBNull.Value)
                {
                    item.Class_Name = row["Class_Name"].ToString();
                }
                if (row["Biz_No"] != DBNull.Value)
                {
                    item.Biz_No = row["Biz_No"].ToString();
                }
                if (row["Operate_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime accepts a DateTime column value directly and would also
                    // parse a string value.
                    item.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    item.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    item.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Shop_Code"] != DBNull.Value)
                {
                    item.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    item.Shop_Name = row["Shop_Name"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    item.Remark = row["Remark"].ToString();
                }
                #endregion
                // The same entity is added only after all of its columns are mapped. The variable
                // declared outside the loop is reassigned on each row, so no two list entries
                // share an object.
                items.Add(item);
            }
            return items;
        }
        #endregion
    }
}
