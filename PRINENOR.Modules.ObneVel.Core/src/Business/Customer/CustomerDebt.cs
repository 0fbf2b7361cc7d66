/*
 * Business layer for customer debt records, which hold a consumption amount and its repayment
 * state. Every call is delegated to a data-access object of the same class name. Add,
 * DeleteByConsumeBizNo and GetEntityByBizNo take a SqlTransaction from the caller, so they can run
 * inside a larger unit of work whose commit or rollback the caller owns. Queries pass filter and
 * order strings through, the GetList methods map rows to entities, and GetTotalConsumeAmount
 * returns a sum through an out parameter. Repay and CxRepay both go through the same data-access
 * Repay call and differ only in the flag they write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Customer;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Customer;

namespace PRINENOR.Modules.ObneVel.Core.Business.Customer
{
    /// <summary>
    /// 字典表(CustomerDebt)业务类
    /// </summary>
    public class CustomerDebt
    {
        /// <summary>
        /// Prefix for rethrown messages, followed by the class and method label and the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.CustomerDebt.";

        /// <summary>
        /// Data-access object used by all methods; the constructor creates it.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.Customer.CustomerDebt customerDebtObj;
        public CustomerDebt()
        {
            this.customerDebtObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.Customer.CustomerDebt();
        }

        /// <summary>
        /// No validation is done here. The insert runs on trans, so the row becomes permanent only
        /// when the caller commits, and it disappears if the caller rolls back.
        /// </summary>
        public bool Add(CustomerDebtInfo entity, SqlTransaction trans)
        {
            try
            {
                return customerDebtObj.Insert(entity, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes by Consume_BizNo rather than by RID, inside the caller's transaction; the
        /// boolean comes from the data-access layer.
        /// </summary>
        public bool DeleteByConsumeBizNo(string consumeBizNo, SqlTransaction trans)
        {
            try
            {
                return customerDebtObj.DeleteByConsumeBizNo(consumeBizNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.DeleteByConsumeBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Plain read by RID outside any transaction.
        /// </summary>
        public CustomerDebtInfo GetEntity(int rID)
        {
            try
            {
                return customerDebtObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the caller's transaction, so on the same connection it sees rows that
        /// transaction has inserted or deleted but not yet committed.
        /// </summary>
        public CustomerDebtInfo GetEntityByBizNo(string bizNo, SqlTransaction trans)
        {
            try
            {
                return customerDebtObj.GetEntityByBizNo(bizNo, trans);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Unpaged list of raw rows; sqlFilter and orderBy go through unchanged.
                return customerDebtObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataList(...):" + ex.Message);
            }
        }
        //带分页参数查询
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are passed on; their numbering is defined by the
                // data-access layer.
                return customerDebtObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataList(...):" + ex.Message);
            }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows under the same filter string the list methods accept.
                return customerDebtObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataListCnt(...):" + ex.Message);
            }
        }

        public List<CustomerDebtInfo> GetList(string sqlCondition, string orderBy)
        {

            try
            {
                // Same query as the unpaged GetDataList, converted to entities.
                DataTable dtb = customerDebtObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetList(...):" + ex.Message);
            }
        }

        //带分页参数查询
        public List<CustomerDebtInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged query, converted to entities.
                DataTable dtb = customerDebtObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Creates one entity per row, keeping table order; an empty table yields an empty list.
        /// Each of the fifteen columns read below must exist in the table, or the DataRow indexer
        /// throws ArgumentException.
        /// </summary>
        private List<CustomerDebtInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<CustomerDebtInfo> lst = new List<CustomerDebtInfo>();
            CustomerDebtInfo entityObj = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entityObj = new CustomerDebtInfo();

                DataRow row = dtb.Rows[i];
                // Each column is copied only when not DBNull, so a null column leaves the property
                // at its default.
                if (row["RID"] != DBNull.Value) { entityObj.RID = Convert.ToInt32(row["RID"]); }
                if (row["Shop_Code"] != DBNull.Value) { entityObj.Shop_Code = row["Shop_Code"].ToString(); }
                if (row["Shop_Name"] != DBNull.Value) { entityObj.Shop_Name = row["Shop_Name"].ToString(); }
                if (row["Customer_Name"] != DBNull.Value) { entityObj.Customer_Name = row["Customer_Name"].ToString(); }
                if (row["MobileNo"] != DBNull.Value) { entityObj.MobileNo = row["MobileNo"].ToString(); }
                if (row["Consume_BizNo"] != DBNull.Value) { entityObj.Consume_BizNo = row["Consume_BizNo"].ToString(); }
                // Convert.ToDateTime turns the column value into a DateTime.
                if (row["Consume_Date"] != DBNull.Value) { entityObj.Consume_Date = Convert.ToDateTime(row["Consume_Date"]); }
                if (row["Consume_Operator_Code"] != DBNull.Value) { entityObj.Consume_Operator_Code = row["Consume_Operator_Code"].ToString(); }
                if (row["Consume_Operator_Name"] != DBNull.Value) { entityObj.Consume_Operator_Name = row["Consume_Operator_Name"].ToString(); }
                // Convert.ToDecimal keeps the amount as a decimal.
                if (row["Consume_Amount"] != DBNull.Value) { entityObj.Consume_Amount = Convert.ToDecimal(row["Consume_Amount"]); }
                // Kept as text, the same string form that Repay and CxRepay pass as the flag.
                if (row["Is_Repaied"] != DBNull.Value) { entityObj.Is_Repaied = row["Is_Repaied"].ToString(); }
                if (row["Repay_Operator_Code"] != DBNull.Value) { entityObj.Repay_Operator_Code = row["Repay_Operator_Code"].ToString(); }
                if (row["Repay_Operator_Name"] != DBNull.Value) { entityObj.Repay_Operator_Name = row["Repay_Operator_Name"].ToString(); }
                // Set only when the column holds a value; otherwise the property keeps its
                // default.
                if (row["Repay_Date"] != DBNull.Value) { entityObj.Repay_Date = Convert.ToDateTime(row["Repay_Date"]); }
                if (row["Remark"] != DBNull.Value) { entityObj.Remark = row["Remark"].ToString(); }

                lst.Add(entityObj);
            }

            return lst;
        }

        /// <summary>
        /// The sum is written through the out parameter, not returned. If the call throws, the
        /// wrapped exception propagates and the caller never reads totalAmount.
        /// </summary>
        public void GetTotalConsumeAmount(string sqlFilter, out decimal totalAmount)
        {
            try
            {
                // sqlFilter is passed through unchanged to select which rows are summed.
                customerDebtObj.GetTotalConsumeAmount(sqlFilter, out totalAmount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetTotalConsumeAmount(...):" + ex.Message);
            }
        }

        //还账
        public bool Repay(int RID, string operatorCode, string operatorName, DateTime repayDate)
        {
            try
            {
                // ToString("d") renders the enum's underlying integer as a decimal string, the
                // form in which the flag is handed to the data-access layer.
                string isRepaied = PRINENOR.Modules.ObneVel.Core.Enums.CustomerDebtIsRepaied.Yes.ToString("d");
                // RID selects the row. The operator code, operator name and repayDate record who
                // settled it and when.
                return customerDebtObj.Repay(RID, isRepaied, operatorCode, operatorName, repayDate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Repay(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Reverse of Repay: the same data-access call, but it writes the No flag, so the row reads
        /// as unrepaid again. The operator and repayDate passed in are still recorded.
        /// </summary>
        public bool CxRepay(int RID, string operatorCode, string operatorName, DateTime repayDate)
        {
            try
            {
                // Same conversion as in Repay, applied to the No member.
                string isRepaied = PRINENOR.Modules.ObneVel.Core.Enums.CustomerDebtIsRepaied.No.ToString("d");
                return customerDebtObj.Repay(RID, isRepaied, operatorCode, operatorName, repayDate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.CxRepay(...):" + ex.Message);
            }
        }
    }
}
