/*
 * Records that an operator has read an announcement and serves announcement lists for display.
 * AnnouncementViewReg looks for an existing view-log row and inserts one only on a first view. It
 * then recounts the rows and stores that count as the announcement's hits through the business
 * Announcement class. The list methods forward to a data-access AnnouncementAssistant, and
 * failures are rethrown as a new Exception carrying CODE_PATH, a method label and the original
 * message.
 */
using System;
using System.Data;
using PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs
{
    public class AnnouncementAssistant
    {
        /// <summary>
        /// Shares the "Core.Announcement." prefix with the Announcement class, so messages read
        /// "Core.Announcement.AnnouncementAssistant.AnnouncementViewReg(...):" and so on.
        /// </summary>
        private const string CODE_PATH = "Core.Announcement.";
        private PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs.AnnouncementAssistant announcementAssistantObj = null;

        public AnnouncementAssistant()
        {
            announcementAssistantObj = new PRINENOR.Modules.Membershop.Core.DataAccess.CorporateAffairs.AnnouncementAssistant();
        }
        /// <summary>
        ////公告阅读注册
        /// </summary>
        public void AnnouncementViewReg(int announcementID, string operatorCode, string operatorName, string operatorShopCode,
            string operatorShopName, DateTime viewDate)
        {
            try
            {
                AnnouncementViewLog announcementViewLog = new AnnouncementViewLog();
                // Repeat views by the same operator are ignored: a row is inserted only when no
                // log row matches both the announcement and the operator code. Single quotes in
                // the code are doubled before it goes into the filter, so A'1 becomes 'A''1', and
                // a null code is matched as an empty string.
                if (announcementViewLog.GetDataListCnt("Announcement_ID=" + announcementID + " AND Operator_Code='" + (operatorCode ?? "").Replace("'", "''") + "'") == 0)
                {
                    PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs.AnnouncementViewLogInfo announcementViewLogObj = new PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs.AnnouncementViewLogInfo
                    {
                        Announcement_ID = announcementID,
                        Operator_Code = operatorCode,
                        Operator_Name = operatorName,
                        Operator_Shop_Code = operatorShopCode,
                        Operator_Shop_Name = operatorShopName,
                        View_Date = viewDate
                    };
                    announcementAssistantObj.InsertAnnouncementViewLog(announcementViewLogObj);
                    // Hits are recounted from all log rows for the announcement after the insert
                    // rather than incremented; with three earlier readers, the new row makes the
                    // count 4.
                    int hits = announcementViewLog.GetDataListCnt("Announcement_ID=" + announcementID);
                    Announcement announcementObj = new Announcement();
                    // This goes through the business Announcement, whose own wrapping means a
                    // failure here carries both prefixes nested in one message once the catch
                    // below wraps it again.
                    announcementObj.UpdateHis(announcementID.ToString(), hits);
                }

            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.AnnouncementViewReg(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获得员工最近一个月内新公告的记录
        /// </summary>
        public DataTable GetNewAnnouncementDataList(string employeeCode)
        {
            try
            {
                return announcementAssistantObj.GetNewAnnouncementDataList(employeeCode);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "Announcement.GetNewAnnouncementDataList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获得所有公告列表
        /// </summary>
        public DataTable GetAllAnnouncementDataList(string operatorCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Operator code and paging values go to the data layer as given;
                // GetAllAnnouncementDataListCnt takes the same operator code and filter to give
                // the total.
                return announcementAssistantObj.GetAllAnnouncementDataList(operatorCode, currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetAllAnnouncementDataList(...):" + err.Message);
            }
        }

        /// <summary>
        /// 获得所有公告列表记录数
        /// </summary>
        public int GetAllAnnouncementDataListCnt(string operatorCode, string sqlFilter)
        {
            try
            {
                return announcementAssistantObj.GetAllAnnouncementDataListCnt(operatorCode, sqlFilter);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetAllAnnouncementDataListCnt(...):" + err.Message);
            }
        }

        #region 获得前几条数据列表
        /// <summary>
        /// 获得前几条数据列表
        /// </summary>
        public DataTable GetTopXAnnouncementDataList(int topNumber, string sqlFilter, string orderBy)
        {
            try
            {
                return announcementAssistantObj.GetTopXAnnouncementDataList(topNumber, sqlFilter, orderBy);
            }
            catch (Exception err)
            {
                throw new Exception(CODE_PATH + "AnnouncementAssistant.GetTopXAnnouncementDataList(...):" + err.Message);
            }
        }
        #endregion
    }
}
