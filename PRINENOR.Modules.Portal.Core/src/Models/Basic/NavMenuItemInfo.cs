/*
 * Carries one navigation menu item. Its type and target codes are kept as strings, and it is
 * marked Serializable so it can pass through the .NET binary serializer.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.Basic
{
    /// <summary>
    /// 网站导航菜单项
    /// </summary>
    [Serializable]
    public class NavMenuItemInfo
    {
        public int RID { get; set; }
        public string Site_Type { get; set; }
        public string Item_Type { get; set; }
        public string Item_Name { get; set; }
        public string Item_Link { get; set; }
        public string Item_Icon { get; set; }
        public string Open_Type { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
