/*
 * Result holder for a consume strategy: the strategy code and name, the amount consumed and the
 * discount amount.
 */
namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class ConsumeSaleStreategyResult
    {
        /// <summary>
        /// The chargeAmount argument is stored in ConsumeAmount, and every property stays publicly
        /// settable after creation.
        /// </summary>
        public static ConsumeSaleStreategyResult Create(string strategyCode, string strategyName, decimal chargeAmount, decimal discountAmount)
        {
            ConsumeSaleStreategyResult result = new ConsumeSaleStreategyResult();
            result.StrategyCode = strategyCode;
            result.StrategyName = strategyName;
            result.ConsumeAmount = chargeAmount;
            result.DiscountAmount = discountAmount;

            return result;
        }

        public string StrategyCode
        {
            get;
            set;
        }

        public string StrategyName
        {
            get;
            set;
        }

        public decimal ConsumeAmount
        {
            get;
            set;
        }

        public decimal DiscountAmount
        {
            get;
            set;
        }
    }
}
