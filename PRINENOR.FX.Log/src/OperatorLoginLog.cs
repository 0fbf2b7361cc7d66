/*
 * Provides static entry points for adding, deleting, listing and counting operator login records.
 * Each one builds a new Business.OperatorLoginLog and passes its arguments through. Add is the
 * only call with two out parameters, the login ID and an error message, and the business layer
 * fills both. Failures surface as a new Exception whose message starts with CODE_PATH and the
 * method name, followed by the inner message text.
 */
using System;
using System.Data;
using PRINENOR.FX.Log.DataAccess;
using PRINENOR.FX.Log.Model;

namespace PRINENOR.FX.Log
{
    /// <summary>
    /// 业务逻辑类OperatorLoginLog 的摘要说明。
	/// 登录方法的参数类
	/// OperatorLoginLogInfo对象
	/// OperatorLoginLogInfo:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    public class OperatorLoginLog
    {
        /// <summary>
        /// Combined with the method label, a failing Delete reports
        /// "PRINENOR.FX.Log.OperatorLoginLog.OperatorLoginLog.Delete(...):" plus the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "PRINENOR.FX.Log.OperatorLoginLog.";
        /// <summary>
		/// 将登录方法的参数类对象插入数据库。
		/// </summary>
		/// <param name="entity">登录方法的参数类</param>
		/// <param name="loginID">输出登录ID</param>
		/// <param name="errorMsg">输出错误信息</param>
		/// <param name="args">参数列表，根据需要传入任意多个参数</param>
		/// <return>成功返回true;失败返回false</return>
        public static bool Add(OperatorLoginLogInfo entity, out int loginID, out string errorMsg, params object[] args)
        {
            // Both out values get defaults first, 0 and null, which the business call then
            // overwrites through the same references.
            loginID = 0;
            errorMsg = null;
            try
            {
                // The loginID the caller receives is exactly what the business-layer Add assigns;
                // this method neither reads nor changes it.
                return (new PRINENOR.FX.Log.Business.OperatorLoginLog()).Add(entity, out loginID, out errorMsg, args);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Add(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据ID删除登录方法的参数类数据记录。
        /// </summary>
        /// <param name="rID">登录ID</param>
        /// <param name="errorMsg">输出错误信息</param>
        /// <param name="args">参数列表，根据需要传入任意多个参数</param>
        /// <return>成功返回true;失败返回false</return>
        public static bool Delete(int rID, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // rID goes to the business layer as given, together with any extra args.
                return (new PRINENOR.FX.Log.Business.OperatorLoginLog()).Delete(rID, out errorMsg, args);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
		/// 根据SQL查询条件获取登录方法的参数类的数据表，无分页。
		/// </summary>
		/// <param name="sqlFilter">SQL查询条件</param>
		/// <param name="orderBy">排序的字段名及排序标志(ASC、DESC)</param>
		/// <return>DataTable</return>
        public static DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // With no paging, the whole filtered result comes back in one DataTable from the
                // business layer.
                return (new PRINENOR.FX.Log.Business.OperatorLoginLog()).GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据SQL查询条件获取登录方法的参数类的数据表，分页。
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
                // The paging values go through untouched, so the business layer decides whether
                // pages start at 0 or 1.
                return (new PRINENOR.FX.Log.Business.OperatorLoginLog()).GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据SQL查询条件获取登录方法的参数类记录总数
		/// </summary>
		/// <param name="sqlFilter">SQL查询条件</param>
		/// <return>记录总数</return>
        public static int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Returns the business-layer count for the same sqlFilter form used by
                // GetDataList.
                return (new PRINENOR.FX.Log.Business.OperatorLoginLog()).GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OperatorLoginLog.GetDataListCnt(...):" + ex.Message);
            }
        }
    }
}
