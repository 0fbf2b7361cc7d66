/*
 * Business layer for SMS notification batch records, each holding a shop, an SMS interface, a
 * notify count, a service-expiry date range, the message content and the operator. Add returns the
 * new record's key through keyID, taken from the data layer's insert. Every other method forwards
 * to one call on a data-access instance created in the constructor. Any failure is rethrown as a
 * plain Exception prefixed with CODE_PATH and a method label. GetList maps DataTable rows to
 * ProductServiceSMSNotifyMasterInfo by column name.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.MemberService
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using PRINENOR.Modules.Membershop.Core.DataAccess.MemberService;
    using PRINENOR.Modules.Membershop.Core.Models;
    using PRINENOR.Modules.Membershop.Core.Models.MemberService;
    using ProductServiceSMSNotifyMasterDA = PRINENOR.Modules.Membershop.Core.DataAccess.MemberService.ProductServiceSMSNotifyMaster;

    /// <summary>
    /// 短信通知纪录
    /// </summary>
    public class ProductServiceSMSNotifyMaster
    {
        #region 初始化 ProductServiceSMSNotifyMasterDA 类
        /// <summary>
        /// Prefix for rethrown messages, e.g.
        /// "Core.ProductServiceSMSNotifyMaster.ProductServiceSMSNotifyMaster.Add(...):" followed by
        /// the original message.
        /// </summary>
        private const string CODE_PATH = "Core.ProductServiceSMSNotifyMaster.";

        /// <summary>
        /// ProductServiceSMSNotifyMasterInfoDA
        /// </summary>
        private ProductServiceSMSNotifyMasterDA productServiceSMSNotifyMasterObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductServiceSMSNotifyMaster()
        {
            // Each instance owns one data-access object, used by all its methods.
            productServiceSMSNotifyMasterObj = new ProductServiceSMSNotifyMasterDA();
        }
        #endregion

        #region 实现基类方法

        /// <summary>
        /// 新建在售信息，从VO实体到DB
        /// </summary>
        /// <param name="entity">需插入的实体</param>
        /// <param name="keyID">返回新纪录的ID</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Add(ProductServiceSMSNotifyMasterInfo entity, out int keyID, out string errorMsg, params object[] args)
        {
            // Always null on return. Errors are thrown instead.
            errorMsg = null;

            try
            {
                // keyID is assigned by Insert's own out parameter. If Insert throws, the exception
                // leaves this method and the caller never reads keyID.
                return productServiceSMSNotifyMasterObj.Insert(entity, out keyID);
            }
            catch (Exception ex)
            {
                // Only the message text of the data-layer exception is kept in the rethrown
                // Exception.
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.Add(...):" + ex.Message);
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
                // Deletes by rID only. No transaction is passed, so the delete stands on its own.
                return productServiceSMSNotifyMasterObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新在售信息
        /// </summary>
        /// <param name="entity">需修改的信息</param>
        /// <param name="oldName">用于返回的信息</param>
        /// <param name="errorMsg">返回的操作信息</param>
        /// <param name="args">扩展参数</param>
        public bool Update(ProductServiceSMSNotifyMasterInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;

            try
            {
                // The whole entity goes to the data layer's Update as given.
                return productServiceSMSNotifyMasterObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取在售实体信息
        /// </summary>
        /// <param name="rID">需获取ID</param>
        public ProductServiceSMSNotifyMasterInfo GetEntity(int rID)
        {
            try
            {
                // Whatever the data layer returns for rID is passed back unchanged.
                return productServiceSMSNotifyMasterObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetEntity(...):" + ex.Message);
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
                // Filter and sort text are not checked here.
                return productServiceSMSNotifyMasterObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetDataList(...):" + ex.Message);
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
                // Paging values pass straight through. Page numbering is set by the data layer.
                return productServiceSMSNotifyMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetDataList(...):" + ex.Message);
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
                // Counts matching rows. Use it with the paged calls on the same filter to work out
                // page totals.
                return productServiceSMSNotifyMasterObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<ProductServiceSMSNotifyMasterInfo> GetList(string sqlFilter, string orderBy)
        {
            try
            {
                // Query and mapping failures are both wrapped with the GetList label, since the
                // converter below has no catch.
                DataTable dtb = productServiceSMSNotifyMasterObj.GetDataList(sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件返回符合条件的数据集合
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="sqlFilter">SQL查询条件</param>
        /// <param name="orderBy">排序条件</param>
        public List<ProductServiceSMSNotifyMasterInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Same mapping as the unpaged GetList, applied to a single page of rows.
                DataTable dtb = productServiceSMSNotifyMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return this.ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ProductServiceSMSNotifyMaster.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将数据集转换为实体集
        /// </summary>
        /// <param name="dtb">数据集</param>
        private List<ProductServiceSMSNotifyMasterInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // An empty table gives an empty list. If dtb is null, reading dtb.Rows throws and the
            // calling GetList wraps the exception.
            List<ProductServiceSMSNotifyMasterInfo> elist = new List<ProductServiceSMSNotifyMasterInfo>();
            ProductServiceSMSNotifyMasterInfo entity = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new ProductServiceSMSNotifyMasterInfo();
                DataRow row = dtb.Rows[i];
                // All twelve columns are read by name, so each must exist in the table or the
                // DataRow indexer throws. A DBNull value leaves that property at its default.
                if (row["RID"] != DBNull.Value) { entity.RID = Convert.ToInt32(row["RID"]); }
                if (row["Shop_Code"] != DBNull.Value) { entity.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { entity.Shop_Name = row["Shop_Name"].ToString(); }
                // The interface ID is kept as text, unlike the integer RID.
                if (row["SMS_Interface_ID"] != DBNull.Value) { entity.SMS_Interface_ID = row["SMS_Interface_ID"].ToString(); }
                if (row["SMS_Interface_Name"] != DBNull.Value) { entity.SMS_Interface_Name = row["SMS_Interface_Name"].ToString(); }
                // Notify_Count is read as stored. This class does not recount it from any other
                // table.
                if (row["Notify_Count"] != DBNull.Value) { entity.Notify_Count = Convert.ToInt32(row["Notify_Count"]); }
                // Convert.ToDateTime throws on a value it cannot read, which fails the whole list,
                // not just this row.
                if (row["ServiceExpire_BeginDate"] != DBNull.Value) { entity.ServiceExpire_BeginDate = Convert.ToDateTime(row["ServiceExpire_BeginDate"]); }
                if (row["ServiceExpire_EndDate"] != DBNull.Value) { entity.ServiceExpire_EndDate = Convert.ToDateTime(row["ServiceExpire_EndDate"]); }
                if (row["Notify_Content"] != DBNull.Value) { entity.Notify_Content = row["Notify_Content"].ToString(); }
                if (row["Operator_Code"] != DBNull.Value) { entity.Operator_Code = row["Operator_Code"].ToString(); }
                if (row["Operator_Name"] != DBNull.Value) { entity.Operator_Name = row["Operator_Name"].ToString(); }
                if (row["Notify_Date"] != DBNull.Value) { entity.Notify_Date = Convert.ToDateTime(row["Notify_Date"]); }

                // Rows are appended in table order, so the query's orderBy is kept.
                elist.Add(entity);
            }
            return elist;
        }

        #endregion
    }
}
