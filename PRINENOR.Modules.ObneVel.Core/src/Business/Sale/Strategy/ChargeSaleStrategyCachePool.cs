/*
 * Holds one public static string used as a cache key; it isn't readonly, so any caller can
 * reassign it.
 */
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class ChargeSaleStrategyCachePool
    {
        public static string ChargeSaleStrategyCacheKey = "ObneVel_ChargeSaleStrategy";
    }
}
