/*
 * A plain property bag for system authorization: customer ID, an authorized flag, caps on shop,
 * member and product counts, and a module string. It holds no logic or checks.
 */
namespace PRINENOR.BizComponents.CommonEntities.Models
{
    /// <summary>
    /// 系统授权票据
    /// </summary>
    public class SystemTicket
    {
        public string CustomerID { get; set; }
        public bool IsAuthorized { get; set; }
        public int MaxShopCount { get; set; }
        public int MaxMemberCount { get; set; }
        public int MaxProductCount { get; set; }
        public string SystemModules { get; set; }
    }
}
