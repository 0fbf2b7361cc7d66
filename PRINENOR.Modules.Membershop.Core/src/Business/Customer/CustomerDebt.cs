/*
 * Handles customer debt records: creating and deleting them inside a caller's SQL transaction,
 * reading them singly or in lists, totalling consumption amounts, and marking them repaid or not.
 * Each call is forwarded to a data-access CustomerDebt object that the constructor creates. Any
 * exception is rethrown as a new Exception whose message is CODE_PATH, a method label and the
 * original message. Methods taking a SqlTransaction leave commit and rollback to the caller. Repay
 * and CxRepay share one data-access call and differ only in the status value they pass.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.Customer;
using PRINENOR.Modules.Membershop.Core.Enums;


namespace PRINENOR.Modules.Membershop.Core.Business.Customer
{
    public class CustomerDebt
    {
        /// <summary>
        /// Prefix for wrapped errors, giving messages such as
        /// "Core.CustomerDebt.CustomerDebt.Repay(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "Core.CustomerDebt.";
        /// <summary>
        /// The only collaborator; every public method forwards to it, so how missing IDs or empty
        /// filters are handled is up to the data layer.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Customer.CustomerDebt customerDebtObj = null;
        /// <summary>
        /// 构造函数
        /// </summary>
        public CustomerDebt()
        {
            this.customerDebtObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Customer.CustomerDebt();
        }

        /// <summary>
        /// 新增欠款,事务处理
        /// </summary>
        public bool Add(CustomerDebtInfo entity, SqlTransaction trans)
        {
            try
            {
                // Runs on the caller's transaction; nothing here commits, and after a wrapped
                // exception the caller still owns the transaction and decides whether to roll
                // back.
                return this.customerDebtObj.Insert(entity, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Add(...):" + err.Message);
            }
        }

        /// <summary>
        ////根据消费单号删除欠款记录
        /// </summary>
        public bool DeleteByConsumeBizNo(string consumeBizNo, SqlTransaction trans)
        {
            
            try
            {
                // Removes debt rows by the consumption business number, passing the caller's
                // transaction along so the delete is settled by the caller's commit or rollback.
                return this.customerDebtObj.DeleteByConsumeBizNo(consumeBizNo, trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.DeleteByConsumeBizNo(...):" + err.Message);
            }
        }      

        /// <summary>
        /// 获得欠款实体
        /// </summary>
        public CustomerDebtInfo GetEntity(int rID)
        {
            try
            {
                return this.customerDebtObj.GetEntity(rID);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetEntity(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获得欠款信息
        /// </summary>
        public CustomerDebtInfo GetEntityByBizNo(string bizNo, SqlTransaction trans)
        {
            try
            {
                // Passes the caller's transaction along for the lookup, whereas GetEntity by RID
                // runs without one.
                return this.customerDebtObj.GetEntityByBizNo(bizNo,trans);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetEntityByBizNo(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获得列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return this.customerDebtObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataList(...):" + err.Message);

            }

        }
        /// <summary>
        /// 获得分页列表
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged overload; use GetDataListCnt with the same filter to get the total row
                // count.
                return this.customerDebtObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataList(...):" + err.Message);

            }
        }
        /// <summary>
        /// 获得记录数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return this.customerDebtObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetDataListCnt(...):" + err.Message);

            }
        }


        /// <summary>
        /// 获取实体列表
        /// </summary>
        public System.Collections.Generic.List<CustomerDebtInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Reads through the data-access object directly, so a failure carries only the
                // GetList label.
                System.Data.DataTable dtb = this.customerDebtObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获取实体分页列表
        /// </summary>
        public System.Collections.Generic.List<CustomerDebtInfo> GetList(int currPage, int pageSize, 
            string sqlFilter, string orderBy)
        {
            try
            {
                System.Data.DataTable dtb = this.customerDebtObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 将Datatable转换成实体列表
        /// </summary>
        private System.Collections.Generic.List<CustomerDebtInfo> ConvertDataTableToEntityList(System.Data.DataTable dtb)
        {
            System.Collections.Generic.List<CustomerDebtInfo> list = new System.Collections.Generic.List<CustomerDebtInfo>();
            CustomerDebtInfo entity = null;
            // Builds one CustomerDebtInfo per row in table order. An empty table gives an empty
            // list, a missing column makes the DataRow indexer throw, and a DBNull value leaves
            // that property as the new entity set it.
            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entity = new CustomerDebtInfo();
                DataRow dr = dtb.Rows[i];
                if (dr["RID"] != DBNull.Value)
                {
                    entity.RID = System.Convert.ToInt32(dr["RID"]);
                }
                if (dr["Shop_Code"] != DBNull.Value)
                {
                    entity.Shop_Code = dr["Shop_Code"].ToString();
                }
                if (dr["Shop_Name"] != DBNull.Value)
                {
                    entity.Shop_Name = dr["Shop_Name"].ToString();
                }
                if (dr["Customer_Name"] != DBNull.Value)
                {
                    entity.Customer_Name = dr["Customer_Name"].ToString();
                }
                if (dr["MobileNo"] != DBNull.Value)
                {
                    entity.MobileNo = dr["MobileNo"].ToString();
                }
                if (dr["Consume_BizNo"] != DBNull.Value)
                {
                    entity.Consume_BizNo = dr["Consume_BizNo"].ToString();
                }
                if (dr["Consume_Date"] != DBNull.Value)
                {
                    entity.Consume_Date = System.Convert.ToDateTime(dr["Consume_Date"]);
                }
                if (dr["Consume_Operator_Code"] != DBNull.Value)
                {
                    entity.Consume_Operator_Code = dr["Consume_Operator_Code"].ToString();
                }
                if (dr["Consume_Operator_Name"] != DBNull.Value)
                {
                    entity.Consume_Operator_Name = dr["Consume_Operator_Name"].ToString();
                }
                if (dr["Consume_Amount"] != DBNull.Value)
                {
                    // Convert.ToDecimal keeps the amount as a decimal; a value it cannot convert
                    // stops the whole conversion.
                    entity.Consume_Amount = System.Convert.ToDecimal(dr["Consume_Amount"]);
                }
                if (dr["Is_Repaied"] != DBNull.Value)
                {
                    // Kept as text; Repay and CxRepay pass the value for this field as the decimal
                    // text of a CustomerDebtIsRepaied member.
                    entity.Is_Repaied = dr["Is_Repaied"].ToString();
                }
                if (dr["Repay_Operator_Code"] != DBNull.Value)
                {
                    entity.Repay_Operator_Code = dr["Repay_Operator_Code"].ToString();
                }
                if (dr["Repay_Operator_Name"] != DBNull.Value)
                {
                    entity.Repay_Operator_Name = dr["Repay_Operator_Name"].ToString();
                }
                if (dr["Repay_Date"] != DBNull.Value)
                {
                    entity.Repay_Date = System.Convert.ToDateTime(dr["Repay_Date"]);
                }
                if (dr["Remark"] != DBNull.Value)
                {
                    entity.Remark = dr["Remark"].ToString();
                }

                list.Add(entity);
            }
            return list;
        }

        /// <summary>
        /// 获得消费总金额
        /// </summary>
        public void GetTotalConsumeAmount(string sqlFilter, out decimal totalAmount)
        {
            try
            {
                // The total comes back through the out parameter rather than a return value; if
                // the data layer throws, the wrapped exception propagates instead.
                this.customerDebtObj.GetTotalConsumeAmount(sqlFilter, out totalAmount);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.GetTotalConsumeAmount(...):" + err.Message);
            }
        }

        /// <summary>
        /// 还款
        /// </summary>
        public bool Repay(int RID, string operatorCode, string operatorName, DateTime repayDate)
        {
            try
            {
                // ToString("d") gives the enum member's underlying integer as text, and that text
                // is the status value handed to the data layer.
                string isRepaied = CustomerDebtIsRepaied.Yes.ToString("d");
                // RID picks one debt row; the operator code, name and date are handed over
                // together with the status as the repay details.
                return this.customerDebtObj.Repay(RID, isRepaied, operatorCode, operatorName, repayDate);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.Repay(...):" + err.Message);
            }
        }

        /// <summary>
        ////撤消还款
        /// </summary>
        public bool CxRepay(int RID, string operatorCode, string operatorName, DateTime repayDate)
        {
            try
            {
                // The undo uses the same Repay call with the No member, so the operator and date
                // given here are handed over just as for a repayment.
                string isRepaied = CustomerDebtIsRepaied.No.ToString("d");
                return this.customerDebtObj.Repay(RID,isRepaied, operatorCode, operatorName, repayDate);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "CustomerDebt.CxRepay(...):" + err.Message);
            }
        }

    }
}
