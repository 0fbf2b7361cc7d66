/*
 * Holds the outcome of a consume activity: the strategy code and name, the consumed amount and the
 * discount amount, all set through the static Create factory.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ConsumeSaleActivityResult
    {
        /// <summary>
        /// The chargeAmount argument is stored as ConsumeAmount.
        /// </summary>
        public static ConsumeSaleActivityResult Create(string strategyCode, string strategyName, decimal chargeAmount, decimal discountAmount)
        {

            return new ConsumeSaleActivityResult
            {
                StrategyCode = strategyCode,
                StrategyName = strategyName,
                ConsumeAmount = chargeAmount,
                DiscountAmount = discountAmount,
            };
        }

        public string StrategyCode { get; set; }

        public string StrategyName { get; set; }

        public decimal ConsumeAmount { get; set; }

        public decimal DiscountAmount { get; set; }
    }
}
