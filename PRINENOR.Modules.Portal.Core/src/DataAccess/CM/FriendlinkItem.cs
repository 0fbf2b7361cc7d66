/*
 * Maps friend links to the prefixed CM_FriendlinkItem table, with LinkItem_ID as the key and
 * LinkItem_Name as the name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 友情链接（表 va_Portal_CM_FriendlinkItem）
    /// </summary>
    public class FriendlinkItem : TableDAO<FriendlinkItemInfo>
    {
        public FriendlinkItem() : base("CM_FriendlinkItem", "LinkItem_ID", "LinkItem_Name")
        {
        }
    }
}
