/*
 * Exposes one static, writable string named as the charge sale activity cache key.
 */
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ChargeSaleActivityCachePool
    {
        public static string ChargeSaleActivityCacheKey = "Member_ChargeSaleActivity";
    }
}
