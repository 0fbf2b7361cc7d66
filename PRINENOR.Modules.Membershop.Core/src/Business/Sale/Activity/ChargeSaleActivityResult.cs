/*
 * Carries the outcome of a charge sale activity: the strategy code and name plus the charged and
 * donated amounts. It is built through the static Create factory or by setting its properties
 * directly.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class ChargeSaleActivityResult
    {
        public static ChargeSaleActivityResult Create(string strategyCode, string strategyName, decimal chargeAmount, decimal donateAmount)
        {
            return new ChargeSaleActivityResult()
            {
                StrategyCode = strategyCode,
                StrategyName = strategyName,
                ChargeAmount = chargeAmount,
                DonateAmount = donateAmount
            };
        }

        public string StrategyCode { get; set; }

        public string StrategyName { get; set; }

        public decimal ChargeAmount { get; set; }

        public decimal DonateAmount { get; set; }

    }
}
