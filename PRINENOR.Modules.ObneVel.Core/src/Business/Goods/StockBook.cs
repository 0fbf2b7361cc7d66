/*
 * Reads the stock ledger, whose rows carry an item's quantity before, change and after for a
 * storage and shop, by passing each call to a single data-access StockBook instance. The business
 * layer adds no checks: every method forwards its arguments, and any failure comes back as a new
 * Exception whose message is CODE_PATH, the hard-coded class and method name, and the inner
 * message, without the inner exception object. The GetList overloads run the same queries as the
 * matching GetDataList overloads and map the rows into StockBookInfo entities. This class exposes
 * only reads.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Goods;
namespace PRINENOR.Modules.ObneVel.Core.Business.Goods
{
	/// <summary>
	/// StockBook
	/// </summary>
	public class StockBook
	{
		#region 成员变量
        /// <summary>
        /// Prefix for every wrapped exception message, so the message shows which business method
        /// failed.
        /// </summary>
        private const string CODE_PATH = "Core.StockBook.";
		/// <summary>
		/// Fully qualified because this business class has the same short name; it is created once
		/// in the constructor and used by every method.
		/// </summary>
		private PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.StockBook stockBookObj;
		#endregion
		
		#region 构造方法
		public StockBook()
		{		
		    this.stockBookObj=new PRINENOR.Modules.ObneVel.Core.DataAccess.Goods.StockBook();
		}
		#endregion
		#region 查询语句(单条记录)
		/// <summary>
		/// 根据单据品种出入库流水ID查询品种出入库流水信息
		/// </summary>		
		public StockBookInfo GetEntity(int rID)
		{ 		
		    try
            {
                // What comes back for an unknown rID, whether null or an exception, is decided by
                // the data layer.
                return this.stockBookObj.GetEntity(rID);
            }
		    catch (Exception ex)
            {
                // Unlike Stock, the class and method names here are literal text, so the message
                // always reads "Core.StockBook.StockBook.GetEntity(...):" plus the inner message,
                // even when thrown from a subclass.
                throw new Exception(CODE_PATH + "StockBook.GetEntity(...):" + ex.Message);
            }
		
		}
		/// <summary>
		/// 获得单据品种出入库流水数据列表(根据条件)
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
            try
            {
                return this.stockBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
		}
		/// <summary>
		/// 获得单据品种出入库流水数据列表(根据条件)
		/// </summary>
		public DataTable GetDataList(int currPage,int pageSize ,string sqlFilter, string orderBy)
		{
            try
            {
                // currPage, pageSize, the filter and the sort text all reach the data layer
                // unchanged.
                return this.stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
		}
		/// <summary>
		/// 获得查询结果数量(根据检索条件)
		/// </summary>
        public int GetDataListCnt(string sqlFilter)
		{
            try
            {
                return this.stockBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataListCnt(...):" + ex.Message);
            }
		}
		
		#endregion
		#region 查询StockBook实体
		/// <summary>
		/// 获得单据品种出入库流水列表(根据条件)
		/// </summary>
		public List<StockBookInfo> GetList(string sqlCondition,string orderBy)
		{
            try
            {
                // The table comes from the same query GetDataList runs with the same arguments, so
                // the list and the table agree row for row.
                DataTable dataTable = stockBookObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
		}
		/// <summary>
		/// 获得单据品种出入库流水列表(根据条件)
		/// </summary>
		public List<StockBookInfo> GetList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
            try
            {
                DataTable dataTable = stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                // Conversion errors, such as a missing column or an unconvertible value, surface
                // through this catch with the GetList prefix rather than one naming the
                // conversion.
                return ConvertDataTableToEntityList(dataTable);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
		}

        /// <summary>
        /// Maps each ledger row to an entity. For outbound entries This_Quantity is negative, with
        /// After_Quantity = Pre_Quantity + This_Quantity. For example, 10 + (-3) gives 7. DBNull
        /// columns keep their defaults. Each named column must be present in dtb.
        /// </summary>
        private List<StockBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            ///构建返回列表
            List<StockBookInfo> list = new List<StockBookInfo>();
            // Reassigned for each row, so every list item is a separate object.
            StockBookInfo stockBookInfo = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                stockBookInfo = new StockBookInfo();
                DataRow row = dtb.Rows[i];

                if (row["RID"] != DBNull.Value)
                {
                    // Convert.ToInt32 throws OverflowException when a stored value lies outside
                    // the Int32 range; the same holds for Stock_ID below.
                    stockBookInfo.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Stock_ID"] != DBNull.Value)
                {
                    stockBookInfo.Stock_ID = Convert.ToInt32(row["Stock_ID"]);
                }
                if (row["Storage_Code"] != DBNull.Value)
                {
                    stockBookInfo.Storage_Code = row["Storage_Code"].ToString();
                }
                if (row["Storage_Name"] != DBNull.Value)
                {
                    stockBookInfo.Storage_Name = row["Storage_Name"].ToString();
                }
                if (row["Item_Code"] != DBNull.Value)
                {
                    stockBookInfo.Item_Code = row["Item_Code"].ToString();
                }
                if (row["Item_Name"] != DBNull.Value)
                {
                    stockBookInfo.Item_Name = row["Item_Name"].ToString();
                }
                if (row["Unit"] != DBNull.Value)
                {
                    stockBookInfo.Unit = row["Unit"].ToString();
                }
                if (row["Price"] != DBNull.Value)
                {
                    // Price and Amount use decimal, which holds database decimal or money values
                    // without binary floating-point rounding.
                    stockBookInfo.Price = Convert.ToDecimal(row["Price"]);
                }
                // Kept as decimal, because quantities can be fractional.
                if (row["This_Quantity"] != DBNull.Value)
                {
                    stockBookInfo.This_Quantity = Convert.ToDecimal(row["This_Quantity"]);
                }
                if (row["Pre_Quantity"] != DBNull.Value)
                {
                    // Pre_Quantity, This_Quantity and After_Quantity are each read as stored; the
                    // mapping neither computes nor checks their sum, so a row whose stored values
                    // disagree is passed on as is.
                    stockBookInfo.Pre_Quantity = Convert.ToDecimal(row["Pre_Quantity"]);
                }
                if (row["After_Quantity"] != DBNull.Value)
                {
                    stockBookInfo.After_Quantity = Convert.ToDecimal(row["After_Quantity"]);
                }
                if (row["Amount"] != DBNull.Value)
                {
                    stockBookInfo.Amount = Convert.ToDecimal(row["Amount"]);
                }
                if (row["Direction"] != DBNull.Value)
                {
                    // Direction is kept as the raw stored text; this class does not interpret it.
                    stockBookInfo.Direction = row["Direction"].ToString();
                }
                if (row["Class_Code"] != DBNull.Value)
                {
                    stockBookInfo.Class_Code = row["Class_Code"].ToString();
                }
                if (row["Class_Name"] != DBNull.Value)
                {
                    stockBookInfo.Class_Name = row["Class_Name"].ToString();
                }
                if (row["Biz_No"] != DBNull.Value)
                {
                    // This holds the slip number of the slip that produced the entry.
                    stockBookInfo.Biz_No = row["Biz_No"].ToString();
                }
                if (row["Operate_Date"] != DBNull.Value)
                {
                    // A DateTime column value is unboxed directly; if the column holds text,
                    // Convert.ToDateTime parses it with the current culture, so the same string
                    // can read as different dates on different machines, e.g. "03/04" as March 4
                    // or April 3.
                    stockBookInfo.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    stockBookInfo.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    stockBookInfo.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Shop_Code"] != DBNull.Value)
                {
                    stockBookInfo.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["Shop_Name"] != DBNull.Value)
                {
                    stockBookInfo.Shop_Name = row["Shop_Name"].ToString();
                }
                if (row["Remark"] != DBNull.Value)
                {
                    stockBookInfo.Remark = row["Remark"].ToString();
                }

                // Rows are added in table order, so the list keeps the order that orderBy gave the
                // query.
                list.Add(stockBookInfo);
            }

            return list;
        }

        #endregion
    }
}
