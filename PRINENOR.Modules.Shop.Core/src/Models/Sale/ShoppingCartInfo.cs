/*
 * Holds the cart header: its key, the owning member, the cart type and the creation time; cart
 * items refer to it through Cart_ID.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    /// <summary>
    /// 购物车（表 va_Shop_ShoppingCarts），每个会员一辆
    /// </summary>
    [Serializable]
    public partial class ShoppingCartInfo
    {
        public int RID { get; set; }
        public string MemberID { get; set; }
        public string Cart_Type { get; set; }
        public DateTime Create_Date { get; set; }
    }
}
