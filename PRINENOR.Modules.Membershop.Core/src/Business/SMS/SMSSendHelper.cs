/*
 * Passes deletions, list queries and row counts for SMS send records straight to the data-access
 * SMSSendHelper created in the constructor, and adds no checks of its own. Each method wraps its
 * one call in try/catch. Any failure is rethrown as a plain Exception whose message is CODE_PATH,
 * a method label and the original message. The original exception is not attached as an inner
 * exception.
 */
using System;
using System.Data;


namespace PRINENOR.Modules.Membershop.Core.Business.SMS
{
    /// <summary>
    /// 逻辑处理类。
    /// </summary>
    public class SMSSendHelper
    {
        /// <summary>
        /// Prefix of every rethrown message; for example, a failed Delete yields
        /// "Core.SMSSendHelper.SMSSendHelper.Delete(...):" followed by the caught exception's text.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendHelper.";

        /// <summary>
        /// Data-access object assigned only in the constructor and shared by every method of this
        /// instance.
        /// </summary>
        private DataAccess.SMS.SMSSendHelper sMSSendHelperObj;

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public SMSSendHelper()
        {
            sMSSendHelperObj = new DataAccess.SMS.SMSSendHelper();
        }

        #region 事务逻辑

        /// <summary>
        /// 删除短信发送临时记录
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public bool DeleteSendTempBySessionID(string sessionID)
        {
            try
            {
                return sMSSendHelperObj.DeleteSendTempBySessionID(sessionID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSend.DeleteSendTempBySessionID(...):" + ex.Message);
            }
        }



        public bool Delete(int rID, out string errorMsg, params object[] args)
        {
            // Assigned before the try so the out parameter is set on every return path; it is
            // never given any value other than null.
            errorMsg = null;


            try
            {
                // args is ignored, and the data layer's result for rID is returned unchanged, so a
                // false here reaches the caller with errorMsg still null.
                return sMSSendHelperObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendHelper.Delete(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="sqlFilter">填写的sql过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                return sMSSendHelperObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "sMSSendHelperObj.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 得到一个DataTable数据列表。
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页行数</param>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are passed on unchanged; this layer does no range checks
                // on them.
                return sMSSendHelperObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "sMSSendHelperObj.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据列表数量
        /// </summary>
        /// <param name="sqlFilter">SQL条件语句</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // sqlFilter goes to the data layer as raw SQL condition text, so callers must
                // build a valid condition and quote any values themselves.
                return sMSSendHelperObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "sMSSendHelperObj.GetDataListCnt(...):" + ex.Message);
            }
        }



        #endregion

    }
}
