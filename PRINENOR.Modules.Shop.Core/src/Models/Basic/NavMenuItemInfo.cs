/*
 * Data holder for one shop navigation menu entry; Item_Type and Open_Type hold the string codes
 * defined in ItemType and OpenType.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Basic
{
    /// <summary>
    /// 商城导航菜单项（表 va_Shop_NavMenuItems）；Item_Type 1 为主导航
    /// </summary>
    [Serializable]
    public partial class NavMenuItemInfo
    {
        public int RID { get; set; }
        public string Item_Name { get; set; }
        public string Item_Link { get; set; }
        public string Item_Type { get; set; }
        public string Open_Type { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
