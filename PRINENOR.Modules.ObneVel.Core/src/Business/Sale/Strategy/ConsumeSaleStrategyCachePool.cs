/*
 * Holds the shared cache key under which consume strategy rules are stored and looked up.
 */
namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class ConsumeSaleStrategyCachePool
    {
        public static string ConsumeSaleStrategyCacheKey = "ObneVel_ConsumeSaleStrategy";        // 消费优惠促销策略缓存

        public ConsumeSaleStrategyCachePool()
        {
        }
    }
}
