/*
 * Gives callers read access to stock ledger entries, each with a direction, a quantity, and the
 * quantity before and after, by passing each query to a data-access StockBook object created along
 * with this one. An entry comes back as a single StockBookInfo by RID, a plain or paged DataTable,
 * a row count, or a list of typed entities built by ConvertDataTableToEntityList. Every public
 * method rethrows any failure as a plain Exception whose message starts with a location path.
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
    /// 出入库流水处理类
    /// </summary>
    public class StockBook
    {
        /// <summary>
        /// With the class and method appended, a failure reads, for example,
        /// "Core.StockBook.StockBook.GetDataList(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.StockBook.";

        /// <summary>
        /// Single data-access instance, created in the constructor and shared by every query
        /// method.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StockBook stockBookObj;

        /// <summary>
        /// 出入库流水处理类构造函数
        /// </summary>
        public StockBook()
        {
            stockBookObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Gift.StockBook();
        }

        #region 根据条件查询数据
        /// <summary>
        /// 根据主键取得实体
        /// <para>rID 唯一标识</para>
        /// </summary>
        /// <returns>出入库流水信息类</returns>
        public StockBookInfo GetEntity(int rID)
        {
            try
            {
                // rID is passed on unchecked.
                return stockBookObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                // The rethrown exception carries only the message text; the original type and
                // stack trace are not kept.
                throw new Exception(CODE_PATH + "StockBook.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据条件查询数据列表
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
                return stockBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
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
                // currPage and pageSize reach the data layer without validation.
                return stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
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
                // Pair this with the paged GetDataList using the same filter to get the total
                // behind the pages. Each call runs its own query.
                return stockBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据条件查询数据集
        /// <summary>
        /// 根据条件取得实体列表
        /// <para>sqlCondition 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        public List<StockBookInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the unpaged table query, then maps each row. Conversion errors during
                // mapping are wrapped with the GetList path.
                DataTable dtb = stockBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据条件获取分页实体列表
        /// <para>currPage 当前页码</para>
        /// <para>pageSize 每页记录数</para>
        /// <para>sqlFilter 条件 示例：Shop_Code='xy'</para>
        /// <para>orderBy 排序规则 示例：Createtime Desc</para>
        /// </summary>
        public List<StockBookInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 将数据集转换为实体列表
        /// </summary>
        private List<StockBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // A table with no rows yields an empty list. Each row gets its own new entity.
            List<StockBookInfo> lst = new List<StockBookInfo>();
            StockBookInfo entity = null;
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new StockBookInfo();
                DataRow dr = dtb.Rows[i];
                // Every column is checked for DBNull first, so a null leaves that property at its
                // default. A column absent from the result set makes the DataRow indexer throw
                // ArgumentException.
                if (dr["RID"] != DBNull.Value)
                {
                    // Identifiers use Convert.ToInt32, so a value beyond the int range throws
                    // OverflowException.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                }
                if (dr["Stock_ID"] != DBNull.Value)
                {
                    entity.Stock_ID = Convert.ToInt32(dr["Stock_ID"]);
                }
                if (dr["Storage_Code"] != DBNull.Value)
                {
                    entity.Storage_Code = dr["Storage_Code"].ToString();
                }
                if (dr["Storage_Name"] != DBNull.Value)
                {
                    entity.Storage_Name = dr["Storage_Name"].ToString();
                }
                if (dr["Item_Code"] != DBNull.Value)
                {
                    entity.Item_Code = dr["Item_Code"].ToString();
                }
                if (dr["Item_Name"] != DBNull.Value)
                {
                    entity.Item_Name = dr["Item_Name"].ToString();
                }
                if (dr["Unit"] != DBNull.Value)
                {
                    entity.Unit = dr["Unit"].ToString();
                }
                if (dr["Price"] != DBNull.Value)
                {
                    // Money and quantity columns use Convert.ToDecimal, so fractional values such
                    // as 1.5 are kept exactly, with no rounding to whole numbers.
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                }
                if (dr["This_Quantity"] != DBNull.Value)
                {
                    entity.This_Quantity = Convert.ToDecimal(dr["This_Quantity"]);
                }
                if (dr["Pre_Quantity"] != DBNull.Value)
                {
                    entity.Pre_Quantity = Convert.ToDecimal(dr["Pre_Quantity"]);
                }
                // Before, movement and after quantities are each copied on their own; no
                // arithmetic link between them is checked here.
                if (dr["After_Quantity"] != DBNull.Value)
                {
                    entity.After_Quantity = Convert.ToDecimal(dr["After_Quantity"]);
                }
                if (dr["Amount"] != DBNull.Value)
                {
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);
                }
                if (dr["Direction"] != DBNull.Value)
                {
                    // Direction is kept as its raw text value, with no mapping to an enum.
                    entity.Direction = dr["Direction"].ToString();
                }
                if (dr["Class_Code"] != DBNull.Value)
                {
                    entity.Class_Code = dr["Class_Code"].ToString();
                }
                if (dr["Class_Name"] != DBNull.Value)
                {
                    entity.Class_Name = dr["Class_Name"].ToString();
                }
                if (dr["Biz_No"] != DBNull.Value)
                {
                    entity.Biz_No = dr["Biz_No"].ToString();
                }
                if (dr["TradingObject_Code"] != DBNull.Value)
                {
                    entity.TradingObject_Code = dr["TradingObject_Code"].ToString();
                }
                if (dr["TradingObject_Name"] != DBNull.Value)
                {
                    entity.TradingObject_Name = dr["TradingObject_Name"].ToString();
                }
                if (dr["Operate_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime returns a date column value unchanged. A text value would
                    // be parsed using the current culture.
                    entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
                }
                if (dr["Operator_Code"] != DBNull.Value)
                {
                    entity.Operator_Code = dr["Operator_Code"].ToString();
                }
                if (dr["Operator_Name"] != DBNull.Value)
                {
                    entity.Operator_Name = dr["Operator_Name"].ToString();
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }
                // Rows are appended in table order, so the list follows the orderBy given to the
                // query.
                lst.Add(entity);
            }
            return lst;
        }
        #endregion
    }
}
