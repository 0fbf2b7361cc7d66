/*
 * Business-layer wrapper for the master row of a member-consume record, which is keyed by BizNo.
 * Unlike the item and payment classes, Add here inserts without a TransactionWrapper. Delete,
 * lookup and queries pass straight to the data-access MCMaster object. The GetList overloads map
 * the returned DataTable rows into MCMasterInfo objects. Each public method rethrows any error as
 * a new Exception prefixed with CODE_PATH and a method tag, and it sets errorMsg to null without
 * ever filling it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business
{
    /// <summary>
    /// ObneVelFY.MCMaster 的摘要说明
    /// 自动生成类:请勿在此修改代码
    /// </summary>
    public class MCMaster
    {
        /// <summary>
        /// 错误码父路径
        /// </summary>
        private const string CODE_PATH = "Core.MCMaster.";

        /// <summary>
        /// Created in the constructor; every master operation in this class goes through this
        /// object.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCMaster mCMasterObj = null;
        private PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCItem mCItemObj = null;
        private PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCPayment mCPaymentObj = null;
        public MCMaster()
        {
            mCMasterObj = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCMaster();
            mCItemObj = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCItem();
            mCPaymentObj = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCPayment();
        }
        /// <param name="entity">MCMasterInfo实体</param>
        /// <param name="errorMsg">输出：错误信息</param>
        /// <param name="args">可能需要的参数</param>
        /// <returns></returns>
        public bool Add(MCMasterInfo entity, out string errorMsg, params object[] args)
        {
            // Always null; failures surface only as the exception thrown from the catch.
            errorMsg = null;
            try
            {
                // Inserts without any transaction argument, so this row is written on its own and
                // not together with the items or payments of the same BizNo.
                return mCMasterObj.Insert(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据 sql 语句删除相关记录
        /// </summary>
        /// <params name="bizNo">流水号(唯一索引)</params>
        /// <returns></returns>
        public bool DeleteByBizNo(string bizNo, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Result of the data layer is returned as is; no transaction is used.
                return mCMasterObj.DeleteByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                // The message tag is "MCMaster.Delete(...)", not the method name, so a failure
                // here reads "Core.MCMaster.MCMaster.Delete(...):" followed by the inner message.
                throw new Exception(CODE_PATH + "MCMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取实体
        /// </summary>
        /// <params name="bizNo">流水号(唯一索引)</params>
        /// <returns></returns>
        public MCMasterInfo GetEntityByBizNo(string bizNo)
        {
            try
            {
                // Returns whatever the data layer gives for this BizNo, and errors are tagged
                // "MCMaster.GetEntity(...)".
                return mCMasterObj.GetEntityByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and ordering strings are passed unchanged to the data layer.
                return mCMasterObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取分页数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values are passed through unchecked.
                return mCMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取数据集数量
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Count for the same filter, for use alongside the paged query.
                return mCMasterObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        // 取数据集

        /// <summary>
        /// 取数据集
        /// </summary>
        /// <param name="sqlCondition">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MCMasterInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Runs the unpaged query, then converts every returned row.
                System.Data.DataTable dataTable = mCMasterObj.GetDataList(sqlCondition, orderBy);

                List<MCMasterInfo> list = ConvertDataTableToEntityList(dataTable);

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取分页数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MCMasterInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Runs the paged query, so the list holds at most one page.
                System.Data.DataTable dataTable = mCMasterObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                List<MCMasterInfo> list = ConvertDataTableToEntityList(dataTable);

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCMaster.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Maps each row to a new MCMasterInfo in row order, and an empty table gives an empty
        /// list. Every column named here must be present in the table, or the indexer throws and
        /// GetList wraps the error.
        /// </summary>
        private List<MCMasterInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MCMasterInfo> infoList = new List<MCMasterInfo>();
            MCMasterInfo info = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new MCMasterInfo();

                System.Data.DataRow row = dtb.Rows[i];
                // A DBNull column is skipped, so that property keeps its default value.
                if (row["RID"] != System.DBNull.Value)
                {
                    info.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Shop_Code"] != System.DBNull.Value)
                {
                    info.Shop_Code = row["Shop_Code"].ToString();
                }
                if (row["BizNo"] != System.DBNull.Value)
                {
                    info.BizNo = row["BizNo"].ToString();
                }
                if (row["CardNo"] != System.DBNull.Value)
                {
                    info.CardNo = row["CardNo"].ToString();
                }
                if (row["MemberID"] != System.DBNull.Value)
                {
                    info.MemberID = row["MemberID"].ToString();
                }
                if (row["Name"] != System.DBNull.Value)
                {
                    info.Name = row["Name"].ToString();
                }
                if (row["Sex"] != System.DBNull.Value)
                {
                    info.Sex = row["Sex"].ToString();
                }
                if (row["MobileNo"] != System.DBNull.Value)
                {
                    info.MobileNo = row["MobileNo"].ToString();
                }
                if (row["Operate_Date"] != System.DBNull.Value)
                {
                    // Operate_Date goes through Convert.ToDateTime, and a value that cannot be
                    // converted throws and fails the whole list.
                    info.Operate_Date = Convert.ToDateTime(row["Operate_Date"]);
                }
                if (row["Operator_Code"] != System.DBNull.Value)
                {
                    info.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != System.DBNull.Value)
                {
                    info.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Costs"] != System.DBNull.Value)
                {
                    // Costs, Charges, Discounts and PayAmount are converted to decimal; this
                    // method computes no totals between them.
                    info.Costs = Convert.ToDecimal(row["Costs"]);
                }
                if (row["Charges"] != System.DBNull.Value)
                {
                    info.Charges = Convert.ToDecimal(row["Charges"]);
                }
                if (row["Discounts"] != System.DBNull.Value)
                {
                    info.Discounts = Convert.ToDecimal(row["Discounts"]);
                }
                if (row["PayAmount"] != System.DBNull.Value)
                {
                    info.PayAmount = Convert.ToDecimal(row["PayAmount"]);
                }
                if (row["Remark"] != System.DBNull.Value)
                {
                    info.Remark = row["Remark"].ToString();
                }
                if (row["DataFrom"] != System.DBNull.Value)
                {
                    info.DataFrom = row["DataFrom"].ToString();
                }

                // Added even if all columns were DBNull, so there is one entity per row.
                infoList.Add(info);
            }

            return infoList;
        }
    }
}
