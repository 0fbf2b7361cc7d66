/*
 * Read-only business layer for stock in/out records. Each query hands its work to
 * DataAccess.Goods.StockBook and rethrows any failure as a plain Exception whose message starts
 * with this class's code path. Filter and order strings go to the data layer unchanged. The
 * GetList overloads fetch the same DataTable as GetDataList and turn each row into a StockBookInfo
 * through ConvertDataTableToEntityList, which maps columns by name and skips database nulls. No
 * method here writes data.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Modules.Membershop.Core.DataAccess.Goods;

namespace PRINENOR.Modules.Membershop.Core.Business.Goods
{
    /// <summary>
    /// Filename: StockBook		
    /// Version：1.0.0
    /// Description: 出入库流水
    /// </summary>
    public class StockBook
    {
        #region 变量

        /// <summary>
        /// Error message prefix, followed by class and method name, e.g.
        /// "Core.StockBook.StockBook.GetEntity(...):" and then the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.StockBook.";

        //数据引用
        private DataAccess.Goods.StockBook stockBookObj = null;

        #endregion

        #region 构造函数

        /// <summary> 
        /// 构造函数
        /// </summary> 
        public StockBook()
        {

            // Each business instance owns a separate data-access instance.
            stockBookObj = new DataAccess.Goods.StockBook();

        }

        #endregion
        #region 查询

        /// <summary>
        /// 根据给定的出入库流水流水ID获得实体对象
        /// </summary>
        /// <param name="rID">出入库流水ID</param>
        /// <returns>实体对象</returns>
        public StockBookInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for an unknown ID is passed back as it is. Only
                // exceptions are changed, into the wrapped Exception.
                return stockBookObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Returns the raw DataTable with whatever columns the data layer selects. GetList
                // depends on those columns having the names ConvertDataTableToEntityList reads.
                return stockBookObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表（分页存储过程）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">记录数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize go to the paging routine unchanged, so which page counts
                // as first and what limits apply are set there.
                return stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表数量
        /// </summary>
        /// <param name="sqlFilter">条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes the same kind of filter as the list queries, so a pager can combine it
                // with the paged GetDataList; e.g. 45 rows at pageSize 20 make 3 pages.
                return stockBookObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataListCnt(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlCondition">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>实体列表</returns>
        public List<StockBookInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                DataTable dtb = stockBookObj.GetDataList(sqlCondition, orderBy);

                // The conversion runs inside the try, so a missing column or a failed cast in the
                // row data comes out as this method's wrapped exception.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表（分页存储过程）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">记录数</param>
        /// <param name="sqlFilter">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>实体列表</returns>
        public List<StockBookInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtb = stockBookObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                // Same conversion as the unpaged GetList, applied only to the rows of the
                // requested page.
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "StockBook.GetList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 数据表转换成实体列表
        /// </summary>
        /// <param name="dtb"></param>
        /// <returns></returns>
        private List<StockBookInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list rather than null.
            List<StockBookInfo> list = new List<StockBookInfo>();
            StockBookInfo entity = null;
            for(int i = 0; i < dtb.Rows.Count; i++)
            {
                // A new entity for each row. A column holding DBNull leaves the matching property
                // at the default StockBookInfo gives it.
                entity = new StockBookInfo();
                DataRow dr = dtb.Rows[i];


                    // Columns are read by name, and DataRow's indexer throws ArgumentException
                    // when the table lacks a column. So every column named below must be in the
                    // data layer's result, even the nullable ones.
                    if (dr["RID"] != DBNull.Value) 
					{
                        // Convert.ToInt32 accepts other numeric and string forms of the value. A
                        // value outside the int range throws OverflowException.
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
                    if (dr["Item_SpecCode"] != DBNull.Value) 
					{
                        entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                    }
                    if (dr["Item_Spec"] != DBNull.Value) 
					{
                        entity.Item_Spec = dr["Item_Spec"].ToString();
                    }
                    if (dr["Price"] != DBNull.Value) 
					{
                        // Price, quantities and amount are read as decimal, so the stored values
                        // are not turned into floating point.
                        entity.Price = Convert.ToDecimal(dr["Price"]);
                    }
                    if (dr["This_Quantity"] != DBNull.Value) 
					{
                        // Pre_Quantity, This_Quantity and After_Quantity are copied as stored; no
                        // arithmetic between them is done here.
                        entity.This_Quantity = Convert.ToDecimal(dr["This_Quantity"]);
                    }
                    if (dr["Pre_Quantity"] != DBNull.Value) 
					{
                        entity.Pre_Quantity = Convert.ToDecimal(dr["Pre_Quantity"]);
                    }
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
                        // Direction is kept as text, and its codes are not interpreted in this
                        // class.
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
                        // Convert.ToDateTime returns a DateTime value unchanged and parses a
                        // string using the current culture.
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
               
                // Added even when every column was null, so the list has exactly one entry per
                // row, in table order.
                list.Add(entity);
            }

            return list;
        }


        #endregion
    }
}
