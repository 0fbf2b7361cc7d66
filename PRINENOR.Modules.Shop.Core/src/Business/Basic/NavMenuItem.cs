using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Basic;

namespace PRINENOR.Modules.Shop.Core.Business.Basic
{
    /// <summary>
    /// 商城导航菜单项
    /// </summary>
    public partial class NavMenuItem
    {
        private static readonly TableGateway<NavMenuItemInfo> items = new TableGateway<NavMenuItemInfo>("Shop_NavMenuItems", "RID");

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return items.GetDataList(sqlFilter, orderBy);
        }
    }
}
