/*
 * Business layer for operator login log rows, built like its action-log counterpart. Each method
 * forwards to a DataAccess.OperatorLoginLog instance created in the constructor and turns any
 * failure into a plain Exception whose message starts with CODE_PATH and the method name. Add also
 * passes back the new log's ID through loginID. Update refuses a rename onto an Operator_Name
 * already in the table, and the GetList overloads map DataTable rows to OperatorLoginLogInfo
 * objects, skipping database NULLs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.FX.Log.DataAccess;
using PRINENOR.FX.Log.Model;

namespace PRINENOR.FX.Log.Business
{
    /// <summary>
    /// OperatorLoginLog
    /// </summary>
    public class OperatorLoginLog
    {
        /// <summary>
        /// Message prefix. With the appended OperatorLoginLog.&lt;Method&gt;(...): the class name
        /// appears twice, e.g.
        /// PRINENOR.FX.Log.Business.OperatorLoginLog.OperatorLoginLog.Delete(...): followed by the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.FX.Log.Business.OperatorLoginLog.";
        /// <summary>
        /// Created once in the constructor and used by every method, so all calls on this object go
        /// through the same data-access instance.
        /// </summary>
        private DataAccess.OperatorLoginLog operatorLoginLogObj;

        /// <summary>
        /// 初始化
        /// </summary>
        public OperatorLoginLog()
        {
            operatorLoginLogObj = new DataAccess.OperatorLoginLog();
        }

        /// <summary>
        /// 新增操作员登录日志
        /// </summary>
        /// <param name="entity"> OperatorLoginLogEntity Object </param>
        /// <param name="loginID">新增的登录日志ID</param>
        /// <param name="errorMsg">出错时返回的错误信息</param>
        /// <returns>是否成功</returns>
        public bool Add(OperatorLoginLogInfo entity, out int loginID, out string errorMsg, params object[] args)
        {
            // errorMsg is only ever null in Add; a failure is reported as false or as an
            // exception, never through this text.
            errorMsg = null;
            // out parameters write straight to the caller's variable, so loginID already reads 0
            // if Insert throws; on a normal return, Insert's out argument overwrites it with the
            // ID it reports.
            loginID = 0;
            try
            {
                // False only when Insert itself reports failure; any exception it throws is
                // rewrapped below.
                if (operatorLoginLogObj.Insert(entity, out loginID))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Only the inner message survives into the new Exception, after the prefix and
                // method name.
                throw new Exception(CODE_PATH + "OperatorLoginLog.Add(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID删除操作员登录日志
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <param name="errorMsg">出错时返回的错误信息</param>
        /// <returns>是否成功</returns>
        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The result comes straight from the data layer's Delete for this RID.
                if (operatorLoginLogObj.Delete(rID))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新操作员登录日志
        /// </summary>
        /// <param name="entity"> OperatorLoginLogEntity Object </param>
        /// <param name="errorMsg">出错时返回的错误信息</param>
        /// <returns>是否成功</returns>
        public bool Update(OperatorLoginLogInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // Checked only when Operator_Name changes, since ExistsByName would otherwise find
                // the row being saved. Example: changing a log's Operator_Name to one already
                // present returns false with errorMsg naming it, and the update is never
                // attempted.
                if (entity.Operator_Name != oldName)
                {
                    if (this.ExistsByName(entity.Operator_Name))
                    {
                        errorMsg = "系统中已经存在名称为[" + entity.Operator_Name + "]的操作员登录日志！";
                        return false;
                    }
                }

                // When the name check passes, the outcome comes entirely from the data layer's
                // Update.
                if (operatorLoginLogObj.Update(entity))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID判断操作员登录日志是否存在
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <returns>是否存在</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return operatorLoginLogObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据操作员姓名判断操作员登录日志是否存在
        /// </summary>
        /// <param name="operator_Name">操作员姓名</param>
        /// <returns>是否存在</returns>
        public bool ExistsByName(string operator_Name)
        {
            try
            {
                // Passes the name through unchanged; whether an empty or null name matches is
                // decided by the data layer's query.
                return operatorLoginLogObj.ExistsByName(operator_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据RID获取操作员登录日志信息
        /// </summary>
        /// <param name="rID">操作员登录日志ID</param>
        /// <returns>操作员登录日志信息</returns>
        public OperatorLoginLogInfo GetEntity(int rID)
        {
            try
            {
                // Returns the data layer's result as is, with no null check here.
                return operatorLoginLogObj.GetEntity(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据表
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的行集DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Filter and sort text go to the data layer unchanged, so any rules on their form
                // are enforced there.
                return operatorLoginLogObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据表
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
                // Page number and size are forwarded unchecked, so zero or negative values reach
                // the data layer as given.
                return operatorLoginLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据行数
        /// </summary>
        /// <param name="sqlFilter">过滤条件</param>
        /// <returns>操作员登录日志数据行数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                return operatorLoginLogObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据列表
        /// </summary>
        /// <param name="sqlCondition">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的实体对象列表</returns>
        public List<OperatorLoginLogInfo> GetList(string sqlCondition, string orderBy)
        {
            try
            {
                // Maps the table's rows through ConvertDataTableToEntityList; an empty result
                // gives an empty list, never null.
                DataTable dtbResult = operatorLoginLogObj.GetDataList(sqlCondition, orderBy);
                return ConvertDataTableToEntityList(dtbResult);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取操作员登录日志数据列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns>包含符合条件的实体对象列表</returns>
        public List<OperatorLoginLogInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                DataTable dtbResult = operatorLoginLogObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtbResult);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetList(...):" + ex.Message);
            }
        }

        #region "私有方法"

        /// <summary>
        /// 把DataTable转换成实体对象列表
        /// </summary>
        /// <param name="dtb">操作员登录日志 DataTable</param>
        /// <returns>实体对象列表</returns>
        private List<OperatorLoginLogInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            // Builds one entity per row, in table order. Each column is copied only when it holds
            // a value, so a NULL Login_DateTime or Login_IP leaves that property at its default.
            // The table must carry all eight column names read here, or the DataRow indexer throws
            // ArgumentException.
            List<OperatorLoginLogInfo> resultQueryInfo = new List<OperatorLoginLogInfo>();
            OperatorLoginLogInfo entityQuery = null;

            for (int i = 0; i < dtb.Rows.Count; i++)
            {
                entityQuery = new OperatorLoginLogInfo();
                DataRow row = dtb.Rows[i];
                if (row["RID"] != DBNull.Value)
                {
                    entityQuery.RID = Convert.ToInt32(row["RID"]);
                }
                if (row["Operator_Code"] != DBNull.Value)
                {
                    entityQuery.Operator_Code = row["Operator_Code"].ToString();
                }
                if (row["Operator_Name"] != DBNull.Value)
                {
                    entityQuery.Operator_Name = row["Operator_Name"].ToString();
                }
                if (row["Login_DateTime"] != DBNull.Value)
                {
                    // Convert.ToDateTime accepts a DateTime value or a string it can parse with
                    // the current culture; anything else throws.
                    entityQuery.Login_DateTime = Convert.ToDateTime(row["Login_DateTime"]);
                }
                if (row["Login_IP"] != DBNull.Value)
                {
                    entityQuery.Login_IP = row["Login_IP"].ToString();
                }
                if (row["Login_System"] != DBNull.Value)
                {
                    entityQuery.Login_System = row["Login_System"].ToString();
                }
                if (row["Login_Shop_Code"] != DBNull.Value)
                {
                    entityQuery.Login_Shop_Code = row["Login_Shop_Code"].ToString();
                }
                if (row["Login_Shop_Name"] != DBNull.Value)
                {
                    entityQuery.Login_Shop_Name = row["Login_Shop_Name"].ToString();
                }
                resultQueryInfo.Add(entityQuery);
            }

            return resultQueryInfo;
        }

        #endregion
    }
}
