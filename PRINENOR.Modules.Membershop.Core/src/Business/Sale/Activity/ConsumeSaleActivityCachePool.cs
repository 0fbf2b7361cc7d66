/*
 * Holds the cache key under which the consume discount rule dictionary is shared.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ConsumeSaleActivityCachePool
    {
        public static string ConsumeSaleActivityCacheKey = "Member_ConsumeSaleActivity";
    }
}
