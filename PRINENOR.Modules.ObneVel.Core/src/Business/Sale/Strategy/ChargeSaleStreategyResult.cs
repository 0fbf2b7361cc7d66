/*
 * Carries the outcome of a recharge strategy: which strategy applied, plus the recharge and
 * donated amounts. It is built either through the static factory or through the plain setters.
 */
namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    /// <summary>
    /// 该类使用Pipline Script（CQS原则），不要修改该类属性
    /// </summary>
    public class ChargeSaleStreategyResult
    {
        /// <summary>
        /// 创建时需指定营销策略代码及名称
        /// </summary>
        /// <param name="strategyCode"></param>
        /// <param name="strategyName"></param>
        /// <returns></returns>
        public static ChargeSaleStreategyResult Create(string strategyCode, string strategyName,
                                                        decimal chargeAmount, decimal donateAmount)
        {
            // No value is checked, so null codes and zero or negative amounts are stored
            // unchanged, and the properties stay publicly settable after creation.
            return new ChargeSaleStreategyResult
            {
                StrategyCode = strategyCode,
                StrategyName = strategyName,
                ChargeAmount = chargeAmount,
                DonateAmount = donateAmount,
            };
        }

        public string StrategyCode { get; set; }
        public string StrategyName { get; set; }
        public decimal ChargeAmount { get; set; }
        public decimal DonateAmount { get; set; }
    }
}
