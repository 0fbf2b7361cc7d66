/*
 * Data access for the Announcements table, adding read logging and a lookup of announcements an
 * operator has not read yet. A read is recorded through a new AnnouncementViewLog. After that,
 * GetNewAnnouncementDataList no longer returns that announcement for the operator. The other list
 * methods forward to the paged, count and top-N queries inherited from TableDAO.
 */
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.CorporateAffairs
{
    /// <summary>
    /// [DAL] 公告助手：阅读登记、未读公告、公告列表
    /// </summary>
    public class AnnouncementAssistant : TableDAO<AnnouncementInfo>
    {
        public AnnouncementAssistant() : base("Announcements", "RID", "Title") { }

        public bool InsertAnnouncementViewLog(AnnouncementViewLogInfo entity)
        {
            return new AnnouncementViewLog().Insert(entity);
        }

        /// <summary>近30天已发布、该操作员尚未阅读的公告</summary>
        public DataTable GetNewAnnouncementDataList(string operatorCode)
        {
            // Only rows with Row_State '1', Status '2' and Announcement_Type '1' qualify. DATEDIFF
            // counts day boundaries, so items released up to 30 days before today stay in the
            // list, lowest RID first.
            return Query("SELECT RID,Title,Release_Operator_Code,Release_Operator_Name,Release_Date,Release_Shop_Code,Release_Shop_Name,Is_Highlight,Is_SetTop,Status,Last_Edit_Log,Row_State,Hits FROM " + TableName
                + " WHERE Row_State='1' AND Status='2' AND Announcement_Type='1' AND DATEDIFF(dd, Release_Date, GETDATE())<=30 AND RID NOT IN (SELECT Announcement_ID FROM "
                + Tb_Prefix + "Announcement_View_Log WHERE Operator_Code=@Operator_Code) ORDER BY RID ASC", null, Param("Operator_Code", operatorCode ?? string.Empty));
        }

        public DataTable GetAllAnnouncementDataList(string operatorCode, int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // With no orderBy given, set-top announcements come first, then the newest RID.
            return GetDataList(currPage, pageSize, sqlFilter, string.IsNullOrEmpty(orderBy) ? "Is_SetTop DESC,RID DESC" : orderBy);
        }

        public int GetAllAnnouncementDataListCnt(string operatorCode, string sqlFilter)
        {
            return GetDataListCnt(sqlFilter);
        }

        public DataTable GetTopXAnnouncementDataList(int topNumber, string sqlFilter, string orderBy)
        {
            return GetTopXDataList(topNumber, sqlFilter, orderBy);
        }
    }
}
