/*
 * Business-layer wrapper for item rows of a member-consume record: it owns one data-access MCItem
 * object and routes every call through it. Add and AddBatchlly open a TransactionWrapper, begin
 * it, insert with its Transaction, commit on success, and roll back and rethrow on any failure.
 * The delete and query methods pass their arguments straight to the data layer, and the GetList
 * overloads then map the returned DataTable into MCItemInfo objects with
 * ConvertDataTableToEntityList. Every public method reports failure only by throwing a new
 * Exception whose message is CODE_PATH, the method tag and the inner message; errorMsg is always
 * set to null.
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
    /// ObneVelFY.MCItem 的摘要说明
    /// 自动生成类:请勿在此修改代码
    /// </summary>
    public class MCItem
    {
        /// <summary>
        /// 错误码父路径
        /// </summary>
        private const string CODE_PATH = "Core.MCItem.";

        /// <summary>
        /// Created once per business instance in the constructor, so every method of one instance
        /// shares the same data-access object.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCItem mCItemObj = null;
        public MCItem()
        {
            mCItemObj = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess.MCItem();
        }
        /// <param name="entity">MCItemInfo实体</param>
        /// <param name="errorMsg">输出：错误信息</param>
        /// <param name="args">可能需要的参数</param>
        /// <returns></returns>
        public bool Add(MCItemInfo entity, out string errorMsg, params object[] args)
        {
            // Never filled with an error; callers must catch the exception thrown below instead of
            // reading this value.
            errorMsg = null;
            try
            {
                using (TransactionWrapper wraper = new TransactionWrapper())
                {
                    try
                    {
                        // The transaction is begun before wraper.Transaction is handed to Insert,
                        // so the insert runs inside this transaction.
                        wraper.BeginTrans();

                        // A false result is turned into an exception so that it takes the same
                        // rollback path as an error thrown by Insert.
                        if (mCItemObj.Insert(entity, wraper.Transaction) == false)
                        {
                            throw new Exception("添加失败！");
                        }
                        // Commits the transaction; the method only returns true after this
                        // succeeds and never returns false.
                        wraper.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        // Undo the insert, then rethrow so the outer catch can prefix the message.
                        wraper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wraper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept, not the original exception; for example, a false
                // Insert surfaces as "Core.MCItem.MCItem.Add(...):添加失败！".
                throw new Exception(CODE_PATH + "MCItem.Add(...):" + ex.Message);
            }
        }
        /// <param name="itemList">MCItemInfo实体</param>
        /// <param name="errorMsg">输出：错误信息</param>
        /// <param name="args">可能需要的参数</param>
        /// <returns></returns>
        public bool AddBatchlly(List<MCItemInfo> itemList, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                using (TransactionWrapper wraper = new TransactionWrapper())
                {
                    try
                    {
                        wraper.BeginTrans();

                        // All items share one transaction, so a failure on the third item also
                        // rolls back the first two. An empty list commits nothing and returns
                        // true. A null list throws inside the try, so it is rolled back and
                        // wrapped like any other error.
                        foreach (var item in itemList)
                        {
                            if (mCItemObj.Insert(item, wraper.Transaction) == false)
                            {
                                throw new Exception("添加失败！");
                            }
                        }
                        wraper.Complete();
                        return true;
                    }
                    catch (Exception ex)
                    {
                        wraper.Rollback();
                        throw;
                    }
                    finally
                    {
                        wraper.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Same wrapping as Add, so batch errors read
                // "Core.MCItem.MCItem.AddBatchlly(...):" followed by the inner message.
                throw new Exception(CODE_PATH + "MCItem.AddBatchlly(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据 sql 语句删除相关记录
        /// </summary>
        /// <params name="bizNo">关联表伍的BizNo</params>
        /// <returns></returns>
        public bool DeleteByBizNo(string bizNo, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Runs without a TransactionWrapper, so it is not grouped with any insert done
                // through this class.
                return mCItemObj.DeleteByBizNo(bizNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCItem.DeleteByBizNo(...):" + ex.Message);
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
                // sqlFilter and orderBy reach the data layer unchanged; this layer does no
                // checking of them.
                return mCItemObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCItem.GetDataList(...):" + ex.Message);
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
                // Paging values are passed through as given; any range rules for currPage and
                // pageSize belong to the data layer.
                return mCItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCItem.GetDataList(...):" + ex.Message);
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
                // Takes only the filter, so a caller that pages with GetDataList passes the same
                // sqlFilter here to get the total row count.
                return mCItemObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        // 取数据集

        /// <summary>
        /// 取数据集
        /// </summary>
        /// <param name="sqlCondition">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MCItemInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Uses the same unpaged query as GetDataList, then converts its rows to entities.
                System.Data.DataTable dataTable = mCItemObj.GetDataList(sqlCondition, orderBy);

                List<MCItemInfo> list = ConvertDataTableToEntityList(dataTable);

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCItem.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取分页数据集
        /// </summary>
        /// <param name="sqlFilter">sql语句中的where部分</param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<MCItemInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Uses the paged query, so the list holds at most one page of rows.
                System.Data.DataTable dataTable = mCItemObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);

                List<MCItemInfo> list = ConvertDataTableToEntityList(dataTable);

                return list;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MCItem.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds one MCItemInfo per row, in row order, so an empty table yields an empty list.
        /// Every column named below must exist in the table, or the DataRow indexer throws and the
        /// calling GetList wraps that error.
        /// </summary>
        private List<MCItemInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            List<MCItemInfo> infoList = new List<MCItemInfo>();
            MCItemInfo info = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                info = new MCItemInfo();

                // A column holding DBNull is skipped, leaving that property at its default value
                // in the new MCItemInfo.
                System.Data.DataRow row = dtb.Rows[i];
                if (row["RID"] != System.DBNull.Value)
                {
                    // Convert.ToInt32 throws if the stored value cannot be converted, which fails
                    // the whole list rather than just this row.
                    info.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["BizNo"] != System.DBNull.Value)
                {
                    info.BizNo = row["BizNo"].ToString();
                }
                if (row["Item_Type"] != System.DBNull.Value)
                {
                    info.Item_Type = row["Item_Type"].ToString();
                }
                if (row["Item_Code"] != System.DBNull.Value)
                {
                    info.Item_Code = row["Item_Code"].ToString();
                }
                if (row["Item_Name"] != System.DBNull.Value)
                {
                    info.Item_Name = row["Item_Name"].ToString();
                }
                if (row["Unit"] != System.DBNull.Value)
                {
                    info.Unit = row["Unit"].ToString();
                }
                // Price, Quantity, Costs, Charges and Discounts are read as decimal through
                // Convert.ToDecimal; any value that cannot be converted throws.
                if (row["Price"] != System.DBNull.Value)
                {
                    info.Price = Convert.ToDecimal(row["Price"]);
                }
                if (row["Quantity"] != System.DBNull.Value)
                {
                    info.Quantity = Convert.ToDecimal(row["Quantity"]);
                }
                if (row["Costs"] != System.DBNull.Value)
                {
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
                if (row["Discount_Desc"] != System.DBNull.Value)
                {
                    info.Discount_Desc = row["Discount_Desc"].ToString();
                }
                if (row["Waiter_Code"] != System.DBNull.Value)
                {
                    info.Waiter_Code = row["Waiter_Code"].ToString();
                }
                if (row["Waiter_Name"] != System.DBNull.Value)
                {
                    info.Waiter_Name = row["Waiter_Name"].ToString();
                }
                if (row["Settle_Account_Flag"] != System.DBNull.Value)
                {
                    info.Settle_Account_Flag = row["Settle_Account_Flag"].ToString();
                }
                // The entity is added even when every column was DBNull, so the list count always
                // equals dtb.Rows.Count.
                infoList.Add(info);
            }

            return infoList;
        }
        
    }
}
