/*
 * Business layer for renewal-notification log records. Add does more than forward: once the data
 * layer inserts a log row, it loads the product service the log refers to, raises its notify
 * count, copies the notify date and operator onto it, and writes those back through
 * ProductService, along with the customer's renewal intention when one is given. The other methods
 * each forward to one call on a data-access instance created in the constructor. Failures are
 * rethrown as a plain Exception prefixed with CODE_PATH and a method label. List methods map
 * DataTable rows to ProductServiceNotifyLogInfo by column name inside this class.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.MemberService
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.Membershop.Core.DataAccess.MemberService;
    using PRINENOR.Modules.Membershop.Core.Models.MemberService;
    using ProductServiceNotifyLogDA = PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductServiceNotifyLog;

    /// <summary>
    /// ProductServiceNotifyLog
    /// </summary>
    public class ProductServiceNotifyLog
    {
        #region 初始化 ProductServiceNotifyLogDA 类
        /// <summary>
        /// Combined with the method labels, the class name appears twice, e.g.
        /// "Core.ProductServiceNotifyLog.ProductServiceNotifyLog.Delete(...):" followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "Core.ProductServiceNotifyLog.";

        /// <summary>
        /// ProductServiceNotifyLogInfoDA
        /// </summary>
        private ProductServiceNotifyLogDA productServiceNotifyLogObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductServiceNotifyLog()
        {
            // One data-access object per instance, shared by every method below.
            productServiceNotifyLogObj = new ProductServiceNotifyLogDA();
        }
        #endregion

        #region 实现基类方法

        /// <summary>
        /// 新建在售信息，从VO实体到DB
        /// </summary>
        /// <param name="entity">需插入的实体</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Add(ProductServiceNotifyLogInfo entity, out string errorMsg, params object[] args)
        {
            // Always null on return. Failures are thrown, never reported here.
            errorMsg = null;

            try
            {
                // The product service is only touched when the log row is inserted; if Insert
                // returns false, nothing else changes and the method returns false.
                if (productServiceNotifyLogObj.Insert(entity))
                {
                    // A fresh ProductService is made for each call. The service row is read only
                    // after the log insert, so the updates below start from the values stored at
                    // that moment.
                    ProductService productService = new ProductService();
                    // If GetEntity returns null for entity.ProductService_ID, the next assignment
                    // throws and the catch wraps it. Nothing in this method removes the log row
                    // already inserted.
                    ProductServiceInfo productServiceEntity = productService.GetEntity(entity.ProductService_ID);
                    productServiceEntity.Renew_Intention = entity.Customer_Intention;
                    // The count is the stored value plus one. For example, a service notified
                    // twice before goes to 3. It is not recounted from the log table.
                    productServiceEntity.Last_Notify_Times = productServiceEntity.Last_Notify_Times + 1;
                    // The service's last-notify date, operator code and operator name are copied
                    // from the new log entry, not taken from the current time or user.
                    productServiceEntity.Last_Notify_Date = entity.Notify_Date;
                    productServiceEntity.Last_Notify_OperatorCode = entity.Operator_Code;
                    productServiceEntity.Last_Notify_OperatorName = entity.Operator_Name;

                    // A null or empty intention leaves the stored renewal intention unchanged. The
                    // local Renew_Intention set above is written only when it has text.
                    if (!string.IsNullOrEmpty(entity.Customer_Intention))
                    {
                        productService.UpdateRenewIntention(entity.ProductService_ID, productServiceEntity.Renew_Intention);
                    }
                    // The last-notify fields are written on every successful insert, whether or
                    // not an intention was given, and after any intention update.
                    productService.UpdateLastNotifyInfo(entity.ProductService_ID, productServiceEntity.Last_Notify_Times, productServiceEntity.Last_Notify_Date, productServiceEntity.Last_Notify_OperatorCode, productServiceEntity.Last_Notify_OperatorName);
                    return true;
                }

                // Reached only when Insert returned false, so no row was saved.
                return false;
            }
            catch (Exception ex)
            {
                // Wraps failures from the insert and from either product-service update with the
                // same Add label, so the message alone does not show which step failed.
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除在售信息
        /// </summary>
        /// <param name="rID">需删除的ID</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Deletes only the log row. The product service's notify count and last-notify
                // fields that Add set are left as they are.
                return productServiceNotifyLogObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新在售信息
        /// </summary>
        /// <param name="entity">需修改的信息</param>
        /// <param name="oldName">用于返回的信息</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Update(ProductServiceNotifyLogInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // Writes the log row only. Unlike Add, it does not touch the product service, so
                // changing Customer_Intention here leaves Renew_Intention unchanged.
                return productServiceNotifyLogObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取在售实体信息
        /// </summary>
        /// <param name="rID">需获取ID</param>
        public ProductServiceNotifyLogInfo GetEntity(int rID)
        {
            try
            {
                // The entity comes straight from the data layer. No related product-service data
                // is loaded here.
                return productServiceNotifyLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetEntity(...):" + ex.Message);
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
                // Filter and sort text go to the data layer as given, with no checks in this
                // class.
                return productServiceNotifyLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetDataList(...):" + ex.Message);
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
                // Paging values are passed through unchecked. Pair this with GetDataListCnt on the
                // same filter to size a pager.
                return productServiceNotifyLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetDataList(...):" + ex.Message);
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
                // Counts rows matching sqlFilter without fetching them.
                return productServiceNotifyLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<ProductServiceNotifyLogInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // ConvertDataTableToEntityList has no catch of its own, so mapping errors are
                // wrapped only once, with the GetList label.
                DataTable dtb = productServiceNotifyLogObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<ProductServiceNotifyLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same mapping as the unpaged GetList, applied to a single page of rows.
                DataTable dtb = productServiceNotifyLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceNotifyLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<ProductServiceNotifyLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list. If dtb is null, reading dtb.Rows throws and the
            // calling GetList wraps the exception.
            List<ProductServiceNotifyLogInfo> elist = new List<ProductServiceNotifyLogInfo>();
            ProductServiceNotifyLogInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new ProductServiceNotifyLogInfo();
                DataRow row = dtb.Rows[i];
                // All twenty columns are read by name, so the table must contain each one or the
                // DataRow indexer throws. A DBNull value is skipped and that property keeps its
                // default.
                if (row["RID"] != DBNull.Value) { entity.RID = Convert.ToInt32(row["RID"]); }
                if (row["Shop_Code"] != DBNull.Value) { entity.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { entity.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["SMSNotify_LogID"] != DBNull.Value) { entity.SMSNotify_LogID = Convert.ToInt32(row["SMSNotify_LogID"]); }
                if (row["CardNo"] != DBNull.Value) { entity.CardNo = row["CardNo"].ToString(); }
                if (row["MemberID"] != DBNull.Value) { entity.MemberID = row["MemberID"].ToString(); }
                if (row["Name"] != DBNull.Value) { entity.Name = row["Name"].ToString(); }
                if (row["MobileNo"] != DBNull.Value) { entity.MobileNo = row["MobileNo"].ToString(); }
                if (row["Item_Code"] != DBNull.Value) { entity.Item_Code = row["Item_Code"].ToString(); }
                if (row["Item_Name"] != DBNull.Value) { entity.Item_Name = row["Item_Name"].ToString(); }
                // Convert.ToDecimal and Convert.ToDateTime throw when a stored value cannot be
                // converted, which fails the whole list, not just this row.
                if (row["Item_Charges"] != DBNull.Value) { entity.Item_Charges = Convert.ToDecimal(row["Item_Charges"]); }
                if (row["Service_EndDate"] != DBNull.Value) { entity.Service_EndDate = Convert.ToDateTime(row["Service_EndDate"]); }
                if (row["Item_UID"] != DBNull.Value) { entity.Item_UID = row["Item_UID"].ToString(); }
                if (row["Notify_Content"] != DBNull.Value) { entity.Notify_Content = row["Notify_Content"].ToString(); }
                if (row["Operator_Code"] != DBNull.Value) { entity.Operator_Code = row["Operator_Code"].ToString(); }
                if (row["Operator_Name"] != DBNull.Value) { entity.Operator_Name = row["Operator_Name"].ToString(); }
                if (row["Notify_Date"] != DBNull.Value) { entity.Notify_Date = Convert.ToDateTime(row["Notify_Date"]); }
                if (row["Notify_Way"] != DBNull.Value) { entity.Notify_Way = row["Notify_Way"].ToString(); }
                // Customer_Intention is read here as stored. Add is the step that copies it onto
                // the product service, not this mapping.
                if (row["Customer_Intention"] != DBNull.Value) { entity.Customer_Intention = row["Customer_Intention"].ToString(); }
                if (row["Remark"] != DBNull.Value) { entity.Remark = row["Remark"].ToString(); }

                // Rows are appended in table order, so the query's orderBy carries into the list.
                elist.Add(entity);
            }
            return elist;
        }

        #endregion
    }
}
