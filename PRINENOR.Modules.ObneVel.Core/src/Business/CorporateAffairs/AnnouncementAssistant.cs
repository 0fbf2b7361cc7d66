/*
 * Business layer for announcements that forwards almost every call to one data-access object,
 * which the constructor creates and all methods share. The one method with its own logic records
 * that an operator viewed an announcement. It does this at most once per announcement and
 * operator, then recounts all view rows and stores that count as the announcement's hits. Every
 * method catches any exception and rethrows a plain Exception whose message is CODE_PATH, the
 * method name and the original message.
 */
using System;
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.Business.CorporateAffairs
{
    /// <summary>
    /// 公告助理业务处理类
    /// </summary>
    public class AnnouncementAssistant
    {
        /// <summary>
        /// Prefix for rethrown messages, e.g.
        /// "Core.Announcement.AnnouncementAssistant.AnnouncementViewReg(...):" followed by the
        /// inner message.
        /// </summary>
        private const string CODE_PATH = "Core.Announcement.";
        /// <summary>
        /// Created once in the constructor and reused by every method, so one instance of this
        /// class shares one data-access object.
        /// </summary>
        private DataAccess.CorporateAffairs.AnnouncementAssistant announcementAssistantObj;

        /// <summary>
        /// 构造函数
        /// </summary>
        public AnnouncementAssistant()
        {
            announcementAssistantObj = new DataAccess.CorporateAffairs.AnnouncementAssistant();
        }

        #region 阅读登记

        /// <summary>
        /// 阅读登记
        /// </summary>
        /// <param name="announcementID"></param>
        /// <param name="operatorCode"></param>
        /// <param name="operatorName"></param>
        /// <param name="operatorShopCode"></param>
        /// <param name="operatorShopName"></param>
        /// <param name="viewDate"></param>
        public void AnnouncementViewReg(int announcementID, string operatorCode, string operatorName, string operatorShopCode, string operatorShopName, DateTime viewDate)
        {
            try
            {
                // Counting goes through this separate view-log object, while the insert goes
                // through announcementAssistantObj. The filter doubles single quotes so the
                // operator code stays inside its SQL literal, and treats a null code as empty.
                DataAccess.CorporateAffairs.AnnouncementViewLog thisObj = new DataAccess.CorporateAffairs.AnnouncementViewLog();
                //对是否已经登记阅读判断
                if (thisObj.GetDataListCnt("Announcement_ID=" + announcementID.ToString() + " AND Operator_Code='" + (operatorCode ?? string.Empty).Replace("'", "''") + "'") == 0)
                {
                    //阅读登记
                    Model.CorporateAffairs.AnnouncementViewLogInfo entity = new Model.CorporateAffairs.AnnouncementViewLogInfo
                    {
                        Announcement_ID = announcementID,
                        Operator_Code = operatorCode,
                        Operator_Name = operatorName,
                        Operator_Shop_Code = operatorShopCode,
                        Operator_Shop_Name = operatorShopName,
                        View_Date = viewDate
                    };

                    // Reached only when no log row yet exists for this announcement and operator,
                    // so repeat views by the same operator add no row and leave hits unchanged.
                    announcementAssistantObj.InsertAnnouncementViewLog(entity);

                    //按阅读记录数更新阅读次数
                    int hitsNum = thisObj.GetDataListCnt("Announcement_ID=" + announcementID.ToString());
                    // Hits are recounted from all log rows rather than incremented. For example,
                    // three distinct operators viewing give hitsNum 3, and that value is written
                    // with the ID passed as a string.
                    new Announcement().UpdateHis(announcementID.ToString(), hitsNum);
                }
            }
            catch (Exception ex)
            {
                // Only the message survives. The original exception type and stack trace are not
                // attached as an inner exception.
                throw new Exception(CODE_PATH + "AnnouncementAssistant.AnnouncementViewReg(...):" + ex.Message);
            }
        }
        #endregion

        #region 公告

        #region Announcement

        /// <summary>
        /// 获取新公告列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetNewAnnouncementDataList(string employeeCode)
        {
            try
            {
                return announcementAssistantObj.GetNewAnnouncementDataList(employeeCode);
            }
            catch (Exception ex)
            {
                // This prefix yields
                // "Core.Announcement.Announcement.GetNewAnnouncementDataList(...):" rather than
                // the AnnouncementAssistant form used by the other methods.
                throw new Exception(CODE_PATH + "Announcement.GetNewAnnouncementDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取公告分页列表
        /// </summary>
        /// <param name="operatorCode"></param>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetAllAnnouncementDataList(string operatorCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paging values, sqlFilter and orderBy go to the data layer unchanged. Callers can
                // get the matching total from GetAllAnnouncementDataListCnt with the same
                // operatorCode and sqlFilter.
                return announcementAssistantObj.GetAllAnnouncementDataList(operatorCode, currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetAllAnnouncementDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取公告列表的记录总数
        /// </summary>
        /// <param name="operatorCode"></param>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetAllAnnouncementDataListCnt(string operatorCode, string sqlFilter)
        {
            try
            {
                return announcementAssistantObj.GetAllAnnouncementDataListCnt(operatorCode, sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetAllAnnouncementDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取前N条公告列表
        /// </summary>
        /// <param name="topNumber"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetTopXAnnouncementDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                // topNumber, sqlFilter and orderBy are passed through without checks, so any limit
                // on the row count comes from the data layer.
                return announcementAssistantObj.GetTopXAnnouncementDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetTopXAnnouncementDataList(...):" + ex.Message);
            }
        }
        #endregion


        #endregion
    }
}
