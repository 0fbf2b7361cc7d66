/*
 * Maps navigation menu items to the prefixed NavMenuItem table, keyed by RID and named by
 * Item_Name.
 */
using PRINENOR.Modules.Portal.Core.Models.Basic;

namespace PRINENOR.Modules.Portal.Core.DataAccess.Basic
{
    /// <summary>
    /// 网站导航菜单项（表 va_Portal_NavMenuItem）
    /// </summary>
    public class NavMenuItem : TableDAO<NavMenuItemInfo>
    {
        public NavMenuItem() : base("NavMenuItem", "RID", "Item_Name")
        {
        }
    }
}
