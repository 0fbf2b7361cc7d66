/*
 * Business layer for operator action log rows. Each public method forwards to one
 * DataAccess.OperatorActLog instance created in the constructor, and any failure is rethrown as a
 * plain Exception whose message is prefixed with CODE_PATH and the method name. Because the data
 * layer prefixes its own messages the same way, a failed insert surfaces as
 * PRINENOR.FX.Log.Business.OperatorActLog.OperatorActLog.Add(...):PRINENOR.FX.Log.DataAccess.OperatorActLog.OperatorActLog.Insert(...):
 * followed by the SQL error. The GetList overloads add a step that turns the returned DataTable
 * into OperatorActLogInfo objects, skipping database NULLs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Log.DataAccess;
using PRINENOR.FX.Log.Model;

namespace PRINENOR.FX.Log.Business
{
    /// <summary>
    /// OperatorActLog
    /// </summary>
    public class OperatorActLog
    {
        /// <summary>
        /// Prefix for rethrown messages. It ends with a dot and each method appends
        /// OperatorActLog.&lt;Method&gt;(...):, so the class name appears twice in the final text.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.FX.Log.Business.OperatorActLog.";
        /// <summary>
        /// One data-access object per business object. That object stores the parameters of its
        /// last Insert or Update in a field, so concurrent calls on one instance write to the same
        /// field.
        /// </summary>
        private DataAccess.OperatorActLog operatorActLogObj;

        /// <summary>
        /// 初始化
        /// </summary>
        public OperatorActLog()
        {
            operatorActLogObj = new DataAccess.OperatorActLog();
        }

        /// <summary>
        /// 新增操作员操作日志
        /// </summary>
        /// <param name="entity"> OperatorActLogEntity Object </param>
        /// <param name="errorMsg">出错时返回的错误信息</param>
        /// <returns>是否成功</returns>
        public bool Add(OperatorActLogInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null on every path of this method; failure is reported either as
            // false, when Insert affected no rows, or as an exception.
            errorMsg = null;
            try
            {
                if (operatorActLogObj.Insert(entity))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Only the message is carried into the new Exception; the original exception's
                // type and stack trace are not attached to it.
                throw new Exception(CODE_PATH + "OperatorActLog.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID删除操作员操作日志
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <param name="errorMsg">出错时返回的错误信息</param>
        /// <returns>是否成功</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // True only when the DELETE removed at least one row, so an RID with no row gives
                // false, not an exception.
                if (operatorActLogObj.Delete(rID))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新操作员操作日志
        /// </summary>
        /// <param name="entity"> OperatorActLogEntity Object </param>
        /// <param name="errorMsg">出错时返回的错误信息</param>
        /// <returns>是否成功</returns>
        public bool Update(OperatorActLogInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The name check runs only when the name changes, because ExistsByName would also
                // match the row being updated and would block every save that keeps its name.
                // Example: renaming Orders to Stock while another row named Stock exists returns
                // false with errorMsg set, and nothing is written.
                if (entity.SystemName != oldName)
                {
                    if (this.ExistsByName(entity.SystemName))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.SystemName + "]的操作员操作日志！";
                        return false;
                    }
                }

                // The data layer's UPDATE finds the row by entity.RID, so an RID with no row gives
                // false.
                if (operatorActLogObj.Update(entity))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID判断操作员操作日志是否存在
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return operatorActLogObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据功能模块名称判断操作员操作日志是否存在
        /// </summary>
        /// <param name="systemName">功能模块名称</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string systemName)
        {
            try
            {
                // The name is compared by SQL Server as an exact match, so case sensitivity
                // follows the column's collation.
                return operatorActLogObj.ExistsByName(systemName);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID获取操作员操作日志信息
        /// </summary>
        /// <param name="rID">操作员操作日志ID</param>
        /// <returns>操作员操作日志信息</returns>
        public OperatorActLogInfo GetEntity(int rID)
        {
            try
            {
                // When no row has this RID, the data layer returns a new blank OperatorActLogInfo
                // rather than null, so callers detect a miss by its RID staying at its default.
                return operatorActLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter is a bare condition: the data layer rejects one that starts with WHERE
                // or AND, and appends the rest after WHERE 1=1 AND.
                return operatorActLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging is done by the data layer's stored procedure, which receives the filter
                // and order text unchanged.
                return operatorActLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据行数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>操作员操作日志数据行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Uses the same bare-condition rule as GetDataList, so a filter passed to both
                // counts exactly the rows that GetDataList would return.
                return operatorActLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的实体对象列表</returns>
        public List<OperatorActLogInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Same query as GetDataList, but it returns typed objects built by
                // ConvertDataTableToEntityList; an empty table gives an empty list, never null.
                DataTable dtbResult = operatorActLogObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtbResult);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员操作日志数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的实体对象列表</returns>
        public List<OperatorActLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // The page is fetched first and then converted, so the list holds at most the rows
                // the stored procedure returned for that page.
                DataTable dtbResult = operatorActLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbResult);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetList(...):" + ex.Message);
            }
        }

        #region "私有方法"

        /// <summary>
        /// 把DataTable转换成实体对象列表
        /// </summary>
        /// <param name="dtb">操作员操作日志 DataTable</param>
        /// <returns>实体对象列表</returns>
        private List<OperatorActLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row, in table order. A NULL column leaves that property at its
            // default instead of throwing, unlike the data layer's GetEntity, which converts
            // without checking. A column missing from the table makes the DataRow indexer throw
            // ArgumentException, which the calling methods rewrap.
            List<OperatorActLogInfo> resultQueryInfo = new List<OperatorActLogInfo>();
            OperatorActLogInfo entityQuery = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entityQuery = new OperatorActLogInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                {
                    entityQuery.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Login_ID"] != DBNull.Value)
                {
                    entityQuery.Login_ID = Convert.ToInt32(row["Login_ID"]);
                }
                if (row["SystemName"] != DBNull.Value)
                {
                    entityQuery.SystemName = row["SystemName"].ToString();
                }
                if (row["Act_Summary"] != DBNull.Value)
                {
                    entityQuery.Act_Summary = row["Act_Summary"].ToString();
                }
                if (row["Act_Detail"] != DBNull.Value)
                {
                    entityQuery.Act_Detail = row["Act_Detail"].ToString();
                }
                if (row["Act_DateTime"] != DBNull.Value)
                {
                    entityQuery.Act_DateTime = Convert.ToDateTime(row["Act_DateTime"]);
                }
                if (row["Act_IP"] != DBNull.Value)
                {
                    entityQuery.Act_IP = row["Act_IP"].ToString();
                }
                if (row["Act_Type"] != DBNull.Value)
                {
                    entityQuery.Act_Type = row["Act_Type"].ToString();
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    entityQuery.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    entityQuery.Operator_Name = row["Operator_Name"].ToString();
                }
                resultQueryInfo.Add(entityQuery);
            }

            return resultQueryInfo;
        }

        #endregion
    }
}
