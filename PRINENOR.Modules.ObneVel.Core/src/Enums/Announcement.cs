/*
 * Groups the announcement enums, whose numeric values are stored as text; AnnouncementConverter
 * parses IsHighlight, IsSetTop and Status, but RowState and AnnoucementType are not parsed there.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class Announcement
    {
        public enum AnnoucementType
        {
            Huiyuantongzhi = 2,
            Neibutongzhi = 1
        }

        public enum IsHighlight
        {
            No = 0,
            Yes = 1
        }

        public enum IsSetTop
        {
            No = 0,
            Yes = 1
        }

        public enum RowState
        {
            Deleted = 2,
            Normal = 1
        }

        public enum Status
        {
            Draft = 1,
            Released = 2,
            StopReleased = 3
        }
    }
}
