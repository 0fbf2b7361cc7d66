/*
 * Wraps the Shop_NavMenuItems table, keyed by RID, for navigation menu items. Each method passes
 * through to one static TableGateway shared by all instances. Add first checks for an empty name,
 * and Update or Delete turn a false gateway result into a missing-item message.
 */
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
        /// <summary>
        /// Static and read-only, so every NavMenuItem instance uses the same gateway.
        /// </summary>
        private static readonly TableGateway<NavMenuItemInfo> items = new TableGateway<NavMenuItemInfo>("Shop_NavMenuItems", "RID");

        public bool Add(NavMenuItemInfo info, ref string errorInfo)
        {
            if (string.IsNullOrEmpty(info.Item_Name))
            {
                errorInfo = "菜单名称不能为空！";
                return false;
            }
            // The new key is written back to info; success means the gateway returned a positive
            // RID.
            info.RID = items.Insert(info);
            return info.RID > 0;
        }

        public bool Update(NavMenuItemInfo info, ref string errorInfo)
        {
            // A false result from the gateway is reported as an item that no longer exists.
            if (!items.Update(info))
            {
                errorInfo = "菜单项不存在或已经删除！";
                return false;
            }
            return true;
        }

        public bool Delete(int itemID, out string errorInfo)
        {
            errorInfo = null;
            if (!items.Delete(itemID))
            {
                errorInfo = "菜单项不存在或已经删除！";
                return false;
            }
            return true;
        }

        public bool UpdateStatus(int itemID, string status)
        {
            // Status and ID are sent as parameters; true when at least one row with that RID was
            // changed.
            return items.UpdateFields("Status=@Status", "RID=@ID", null,
                TableGateway<NavMenuItemInfo>.MakeParam("@Status", status), TableGateway<NavMenuItemInfo>.MakeParam("@ID", itemID)) > 0;
        }

        public bool UpdateOrderIndex(int itemID, int orderIndex)
        {
            // Same pattern as UpdateStatus, writing Order_Index instead; false when no row has
            // that RID.
            return items.UpdateFields("Order_Index=@Index", "RID=@ID", null,
                TableGateway<NavMenuItemInfo>.MakeParam("@Index", orderIndex), TableGateway<NavMenuItemInfo>.MakeParam("@ID", itemID)) > 0;
        }

        /// <summary>
        /// 取菜单项；没有时返回空对象（RID为0）
        /// </summary>
        public NavMenuItemInfo GetEntity(int itemID)
        {
            return items.GetEntity(itemID);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return items.GetDataList(sqlFilter, orderBy);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return items.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return items.GetDataListCnt(sqlFilter);
        }
    }
}
