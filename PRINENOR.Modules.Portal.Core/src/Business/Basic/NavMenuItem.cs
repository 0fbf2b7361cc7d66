using PRINENOR.Modules.Portal.Core.Models.Basic;

namespace PRINENOR.Modules.Portal.Core.Business.Basic
{
    /// <summary>
    /// 网站导航菜单项
    /// </summary>
    public class NavMenuItem : BizBase<NavMenuItemInfo, DataAccess.Basic.NavMenuItem>
    {
    }
}
