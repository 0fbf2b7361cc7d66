/*
 * Maps friend link categories to the prefixed CM_FriendlinkCategory table, with Category_ID as the
 * key and Category_Name as the name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 友情链接分类（表 va_Portal_CM_FriendlinkCategory）
    /// </summary>
    public class FriendlinkCategory : TableDAO<FriendlinkCategoryInfo>
    {
        public FriendlinkCategory() : base("CM_FriendlinkCategory", "Category_ID", "Category_Name")
        {
        }
    }
}
