/*
 * Business layer for product-service renewal records. Instances come only from CreateInstance,
 * because the constructor is private; each call returns a new object holding its own data-access
 * instance. Add, Delete and UpdateStatus pass a caller's SqlTransaction to the data layer, while
 * Update, GetEntity and the query methods take none. Each method forwards to one data-access call
 * and rethrows any failure as a plain Exception prefixed with CODE_PATH and a method label.
 * GetList maps DataTable rows to ProductServiceRenewLogInfo by column name.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.MemberService
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.FX.Core;
    using PRINENOR.Modules.Membershop.Core.Business;
    using PRINENOR.Modules.Membershop.Core.DataAccess.MemberService;
    using PRINENOR.Modules.Membershop.Core.Models;
    using PRINENOR.Modules.Membershop.Core.Models.MemberService;
    using ProductServiceRenewLogDA = PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductServiceRenewLog;

    /// <summary>
    /// 续费纪录
    /// </summary>
    public class ProductServiceRenewLog
    {
        #region 初始化 ProductServiceRenewLogDA 类

        /// <summary>
        /// The prefix is not the class name, so Add failures read
        /// "Core.RenewLog.ProductServiceRenewLog.Add(...):" and UpdateStatus failures read
        /// "Core.RenewLog.RenewLog.UpdateStatus(...):".
        /// </summary>
        private const string CODE_PATH = "Core.RenewLog.";

        /// <summary>
        /// ProductServiceRenewLogInfoDA
        /// </summary>
        private ProductServiceRenewLogDA productServiceRenewLogObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        private ProductServiceRenewLog()
        {
            // Private, so code outside this class must use CreateInstance.
            productServiceRenewLogObj = new ProductServiceRenewLogDA();
        }

        /// <summary>
        /// 创建ProductServiceRenewLog实例对象
        /// </summary>
        public static ProductServiceRenewLog CreateInstance()
        {
            // Not a shared instance: every call builds a new object with its own data-access
            // object.
            return new ProductServiceRenewLog();
        }

        #endregion

        #region 实现基类方法

        /// <summary>
        /// 新建在售信息，从VO实体到DB
        /// </summary>
        /// <param name="entity">需插入的实体</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="trans">事务变量</param>
        /// <param name="args">扩展参数</param>
        public bool Add(ProductServiceRenewLogInfo entity, out string errorMsg, SqlTransaction trans, params object[] args)
        {
            // Always null on return. The result comes from Insert, and failures are thrown.
            errorMsg = null;

            try
            {
                // The caller's transaction goes to Insert unchanged. This class never commits or
                // rolls it back.
                return productServiceRenewLogObj.Insert(entity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除在售信息
        /// </summary>
        /// <param name="rID">需删除的ID</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="trans">事务变量</param>
        /// <param name="args">扩展参数</param>
        public bool Delete(int rID, out string errorMsg, SqlTransaction trans, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Delete also runs under the caller's transaction, so it can be combined with Add
                // or UpdateStatus in one unit of work that the caller finishes.
                return productServiceRenewLogObj.Delete(rID, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新在售信息
        /// </summary>
        /// <param name="entity">需修改的信息</param>
        /// <param name="oldName">用于返回的信息</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Update(ProductServiceRenewLogInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // No transaction parameter exists here, so a full update cannot share the caller's
                // SqlTransaction the way Add, Delete and UpdateStatus can.
                return productServiceRenewLogObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新续费状态
        /// </summary>
        /// <param name="rID">续费纪录ID</param>
        /// <param name="status">设置续费状态</param>
        /// <param name="trans">事务变量</param>
        public bool UpdateStatus(int rID, string status, SqlTransaction trans)
        {
            try
            {
                // Changes only the status of record rID, under trans. The status text is passed as
                // given, and this class does not restrict it to particular values.
                return productServiceRenewLogObj.UpdateStatus(rID, status, trans);
            }
            catch (Exception ex)
            {
                // The label here is RenewLog.UpdateStatus(...), unlike the ProductServiceRenewLog
                // labels on the other methods, which matters when searching logs.
                throw new Exception(CODE_PATH + "RenewLog.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取在售实体信息
        /// </summary>
        /// <param name="rID">需获取ID</param>
        public ProductServiceRenewLogInfo GetEntity(int rID)
        {
            try
            {
                // The record is read without a transaction, so this method takes no part in a
                // caller's unit of work.
                return productServiceRenewLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and sort text reach the data layer exactly as given.
                return productServiceRenewLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集（分页）
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are not checked here. The data layer alone decides page
                // numbering.
                return productServiceRenewLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据量
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows matching sqlFilter. Use the same filter as the paged calls to work
                // out page totals.
                return productServiceRenewLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<ProductServiceRenewLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Mapping errors from ConvertDataTableToEntityList are caught here and wrapped
                // with the GetList label, since the converter has no catch.
                DataTable dtb = productServiceRenewLogObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<ProductServiceRenewLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same mapping as the unpaged GetList, over a single page of rows.
                DataTable dtb = productServiceRenewLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceRenewLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<ProductServiceRenewLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list. If dtb is null, reading dtb.Rows throws inside
            // the caller's try.
            List<ProductServiceRenewLogInfo> elist = new List<ProductServiceRenewLogInfo>();
            ProductServiceRenewLogInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new ProductServiceRenewLogInfo();
                DataRow row = dtb.Rows[i];
                // All seventeen columns are read by name, so each must be present in the table or
                // the DataRow indexer throws. A DBNull value leaves that property at its default.
                if (row["RID"] != DBNull.Value) { entity.RID = Convert.ToInt32(row["RID"]); }
                if (row["ProductService_ID"] != DBNull.Value) { entity.ProductService_ID = Convert.ToInt32(row["ProductService_ID"]); }
                if (row["Renew_Amount"] != DBNull.Value) { entity.Renew_Amount = Convert.ToDecimal(row["Renew_Amount"]); }
                if (row["Salesman_Code"] != DBNull.Value) { entity.Salesman_Code = row["Salesman_Code"].ToString(); }
                if (row["Salesman_Name"] != DBNull.Value) { entity.Salesman_Name = row["Salesman_Name"].ToString(); }
                // Both service dates are read from the row. Nothing here derives Service_EndDate
                // from Service_BeginDate, Renew_Number and Renew_Unit.
                if (row["Service_BeginDate"] != DBNull.Value) { entity.Service_BeginDate = Convert.ToDateTime(row["Service_BeginDate"]); }
                if (row["Service_EndDate"] != DBNull.Value) { entity.Service_EndDate = Convert.ToDateTime(row["Service_EndDate"]); }
                if (row["Renew_Number"] != DBNull.Value) { entity.Renew_Number = Convert.ToInt32(row["Renew_Number"]); }
                if (row["Renew_Unit"] != DBNull.Value) { entity.Renew_Unit = row["Renew_Unit"].ToString(); }
                if (row["Renew_Date"] != DBNull.Value) { entity.Renew_Date = Convert.ToDateTime(row["Renew_Date"]); }
                if (row["Operator_Code"] != DBNull.Value) { entity.Operator_Code = row["Operator_Code"].ToString(); }
                if (row["Operator_Name"] != DBNull.Value) { entity.Operator_Name = row["Operator_Name"].ToString(); }
                if (row["Shop_Code"] != DBNull.Value) { entity.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { entity.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["Remark"] != DBNull.Value) { entity.Remark = row["Remark"].ToString(); }
                // Status is copied as text. UpdateStatus above is the method that changes it in
                // storage.
                if (row["Status"] != DBNull.Value) { entity.Status = row["Status"].ToString(); }
                if (row["Payonline_OrderNo"] != DBNull.Value) { entity.Payonline_OrderNo = row["Payonline_OrderNo"].ToString(); }

                // Rows are appended in table order, so the query's orderBy carries into the list.
                elist.Add(entity);
            }
            return elist;
        }

        #endregion
    }
}
