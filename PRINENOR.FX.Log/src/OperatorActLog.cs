/*
 * Exposes static entry points for adding, deleting, listing and counting operator action log
 * records. Each one creates a new Business.OperatorActLog instance and forwards its arguments
 * unchanged, and nothing is cached between calls. Any exception from the business layer is caught
 * and rethrown as a plain Exception whose message starts with CODE_PATH and the method name.
 * Callers therefore get the class and method in the text, but only the inner message of the
 * original exception.
 */
using System;
using System.Data;
using PRINENOR.FX.Log.DataAccess;
using PRINENOR.FX.Log.Model;

namespace PRINENOR.FX.Log
{
    /// <summary>
    /// 业务逻辑类OperatorActLog 的摘要说明。
	/// 操作日志记录的参数类
	/// OperatorActLogInfo:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class OperatorActLog
    {
        /// <summary>
        /// Prefix for wrapped error messages; for a failing Add the text becomes
        /// "PRINENOR.FX.Log.OperatorActLog.OperatorActLog.Add(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.FX.Log.OperatorActLog.";

        /// <summary>
		/// 将操作日志记录的参数类对象插入数据库。
		/// </summary>
		/// <param name="entity">操作日志记录的参数类</param>
		/// <param name="errorMsg">输出错误信息</param>
		/// <param name="args">参数列表，根据需要传入任意多个参数</param>
		/// <return>成功返回true;失败返回false</return>
        public static bool Add(OperatorActLogInfo entity, out string errorMsg, params object[] args)
        {
            // Sets the caller's variable to null before delegating; the business call then assigns
            // its own value through the same out parameter.
            errorMsg = null;
            try
            {
                // The result and errorMsg come straight from the business layer, and entity and
                // args reach it as given.
                return (new PRINENOR.FX.Log.Business.OperatorActLog()).Add(entity, out errorMsg, args);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Add(...):" + ex.Message);
            }
        }

        
		/// <summary>
		/// 根据ID删除操作日志记录的参数类数据记录。
		/// </summary>
		/// <param name="rID">操作ID</param>
		/// <param name="errorMsg">输出错误信息</param>
		/// <param name="args">参数列表，根据需要传入任意多个参数</param>
		/// <return>成功返回true;失败返回false</return>
        public static bool Delete(int rID, out string errorMsg, params object[] args)
		{
            errorMsg = null;
            try
            {
                return (new PRINENOR.FX.Log.Business.OperatorActLog()).Delete(rID, out errorMsg, args);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.Delete(...):" + ex.Message);
            }
        }
		
		/// <summary>
		/// 根据SQL查询条件获取操作日志记录的参数类的数据表，无分页。
		/// </summary>
		/// <param name="sqlFilter">SQL查询条件</param>
		/// <param name="orderBy">排序的字段名及排序标志(ASC、DESC)</param>
		/// <return>DataTable</return>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy are passed through as given, so their accepted form is
                // whatever the business layer takes.
                return (new PRINENOR.FX.Log.Business.OperatorActLog()).GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据SQL查询条件获取操作日志记录的参数类的数据表，分页。
		/// </summary>
		/// <param name="currPage">当前页码</param>
		/// <param name="pageSize">每页记录数</param>
		/// <param name="sqlFilter">SQL查询条件</param>
		/// <param name="orderBy">排序的字段名及排序标志(ASC、DESC)</param>
		/// <return>DataTable</return>
        public static DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are forwarded exactly as received.
                return (new PRINENOR.FX.Log.Business.OperatorActLog()).GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据SQL查询条件获取操作日志记录的参数类记录总数
		/// </summary>
		/// <param name="sqlFilter">SQL查询条件</param>
		/// <return>记录总数</return>
		public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The count is returned as the business layer produces it, for the same sqlFilter
                // form used by GetDataList.
                return (new PRINENOR.FX.Log.Business.OperatorActLog()).GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorActLog.GetDataListCnt(...):" + ex.Message);
            }
        }
	}
}
