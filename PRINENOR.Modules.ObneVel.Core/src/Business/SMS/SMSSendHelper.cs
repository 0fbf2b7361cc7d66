/*
 * Business-layer facade over the data-access class of the same name in the DataAccess.SMS
 * namespace. It deletes rows of the SMS send temporary table by session ID or by record number,
 * reads them filtered or paged, and counts them. Each public method passes its arguments unchanged
 * to the one data-access instance made in the constructor and returns that result as is. An
 * exception from that call is replaced by a new Exception whose message is CODE_PATH, then a
 * method label, then the original message.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.DataAccess.SMS;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.Business.SMS
{
    /// <summary>
    /// 短信群发帮助类[SMSSendHelper]
    /// </summary>
    public class SMSSendHelper
    {
        /// <summary>
        /// Prefix of every rethrown message in this class. For example, a failed session delete
        /// reads "Core.SMSSendHelper.SMSSend.DeleteSendTempBySessionID(...):" followed by the inner
        /// message.
        /// </summary>
        private const string CODE_PATH = "Core.SMSSendHelper.";

        /// <summary>
        /// Created once in the constructor and shared by every method. The full namespace is needed
        /// because, inside this class, the simple name SMSSendHelper resolves to the class itself
        /// rather than to the data-access type.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSSendHelper sMSSendHelperObj;

        #region 初始化实例

        /// <summary>
        /// 短信群发帮助类[SMSSendHelper]
        /// </summary>
        public SMSSendHelper()
        {
            sMSSendHelperObj = new PRINENOR.Modules.ObneVel.Core.DataAccess.SMS.SMSSendHelper();
        }

        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 对象实体 删除

        /// <summary>
        /// 根据会话ID删除短信发送临时表数据
        /// </summary>
        /// <param name="sessionID">会话ID</param>
        /// <returns>是否成功</returns>
        public bool DeleteSendTempBySessionID(string sessionID)
        {
            try
            {
                // The session ID goes to the data layer as given; this layer does no check on null
                // or empty values.
                return sMSSendHelperObj.DeleteSendTempBySessionID(sessionID);
            }
            catch (Exception ex)
            {
                // The new exception carries only the message text of ex, not ex itself, so the
                // original exception type and stack trace stop here.
                throw new Exception(CODE_PATH + "SMSSend.DeleteSendTempBySessionID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除一个实体对象
        /// </summary>
        /// <param name="rID">编号</param>
        /// <param name="errorMsg">错误信息</param>
        /// <param name="args">自定义扩展参数</param>
        /// <returns>执行结果</returns>
        public bool Delete(int rID, out string errorMsg, params Object[] args)
        {
            // Set to null because the out parameter must be assigned. Nothing writes a message
            // later, so failure shows only as a false result or a thrown exception.
            errorMsg = null;

            try
            {
                return sMSSendHelperObj.Delete(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendHelper.Delete(...):" + ex.Message);
            }
        }

        #endregion

        //---------------------------------------------------------------认识的分割线--------------------------------------------------------

        #region 获取数据集合

        /// <summary>
        /// 根据查询条件获取数据列表
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(String sqlFilter, String orderBy)
        {
            try
            {
                // Returns the raw DataTable. The filter and the sort text are forwarded unchanged.
                return sMSSendHelperObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "sMSSendHelperObj.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据分页及查询条件获取数据列表
        /// </summary>
        /// <param name="currPage">当前页数</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序部分</param>
        /// <returns>数据列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, String sqlFilter, String orderBy)
        {
            try
            {
                // currPage and pageSize are passed through with no range check, so how a page is
                // cut from the rows is decided by the data-access layer.
                return sMSSendHelperObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "sMSSendHelperObj.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据查询条件得到记录的条数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns>条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Takes a filter in the same form as the GetDataList overloads, so a caller can
                // size a paged listing with the same condition text.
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
