/*
 * Inherits all data access from TableDAO for the Announcement_View_Log table, passing RID and
 * Operator_Code to the base constructor.
 */
using PRINENOR.Modules.ObneVel.Core.Model.CorporateAffairs;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.CorporateAffairs
{
    /// <summary>
    /// [DAL] 公告阅读记录 Announcement_View_Log
    /// </summary>
    public class AnnouncementViewLog : TableDAO<AnnouncementViewLogInfo>
    {
        public AnnouncementViewLog() : base("Announcement_View_Log", "RID", "Operator_Code") { }
    }
}
