/*
 * Loads one sale activity record by code through SaleActivity.GetEntity and copies its sixteen
 * scalar fields into a new charge or consume entity. Neither method attaches channels or rules;
 * SaleActivityBuilder adds those afterwards. Each call creates its own SaleActivity instance.
 */
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class SaleActivityHelper
    {
        public ChargeSaleActivityEntity GetChargeStrategyEntity(string strategyCode)
        {
            ChargeSaleActivityEntity chargeOperationStrategy = new ChargeSaleActivityEntity();
            
            SaleActivity bll = new SaleActivity();
            // info has no null check, so a null result would throw NullReferenceException on the
            // next line. The builder treats an empty Activity_Code as the not-found case.
            SaleActivityInfo info = bll.GetEntity(strategyCode);

            // Null strings from info become "" through the entity's getters, so later comparisons
            // with "" also catch them.
            chargeOperationStrategy.Activity_Code = info.Activity_Code;
            chargeOperationStrategy.Activity_Name = info.Activity_Name;
            chargeOperationStrategy.Activity_Desc = info.Activity_Desc;
            chargeOperationStrategy.Biz_Type = info.Biz_Type;
            chargeOperationStrategy.Limit_Age_Range = info.Limit_Age_Range;
            chargeOperationStrategy.Limit_Sex = info.Limit_Sex;
            chargeOperationStrategy.Limit_Customer_Type = info.Limit_Customer_Type;
            chargeOperationStrategy.Limit_Member_Level = info.Limit_Member_Level;
            chargeOperationStrategy.Begin_Date = info.Begin_Date;
            chargeOperationStrategy.End_Date = info.End_Date;
            chargeOperationStrategy.Is_Donate_Amount = info.Is_Donate_Amount;
            chargeOperationStrategy.Is_Donate_Gift = info.Is_Donate_Gift;
            chargeOperationStrategy.Is_Donate_Point = info.Is_Donate_Point;
            chargeOperationStrategy.Is_Donate_Voucher = info.Is_Donate_Voucher;
            chargeOperationStrategy.Is_Discount_Amount = info.Is_Discount_Amount;
            chargeOperationStrategy.Is_Discount_Rate = info.Is_Discount_Rate;
            return chargeOperationStrategy;
        }

        /// <summary>
        /// Performs the same field-by-field mapping as GetChargeStrategyEntity, but into a consume
        /// entity.
        /// </summary>
        public ConsumeSaleActivityEntity GetConsumeStrategyEntity(string strategyCode)
        {
            ConsumeSaleActivityEntity consumeOperationStrategy = new ConsumeSaleActivityEntity();

            SaleActivity bll = new SaleActivity();
            // Like the charge method, this reads info without a null check.
            SaleActivityInfo info = bll.GetEntity(strategyCode);


            consumeOperationStrategy.Activity_Code = info.Activity_Code;
            consumeOperationStrategy.Activity_Name = info.Activity_Name;
            consumeOperationStrategy.Activity_Desc = info.Activity_Desc;
            consumeOperationStrategy.Biz_Type = info.Biz_Type;
            consumeOperationStrategy.Limit_Age_Range = info.Limit_Age_Range;
            consumeOperationStrategy.Limit_Sex = info.Limit_Sex;
            consumeOperationStrategy.Limit_Customer_Type = info.Limit_Customer_Type;
            consumeOperationStrategy.Limit_Member_Level = info.Limit_Member_Level;
            consumeOperationStrategy.Begin_Date = info.Begin_Date;
            consumeOperationStrategy.End_Date = info.End_Date;
            consumeOperationStrategy.Is_Donate_Amount = info.Is_Donate_Amount;
            consumeOperationStrategy.Is_Donate_Gift = info.Is_Donate_Gift;
            consumeOperationStrategy.Is_Donate_Point = info.Is_Donate_Point;
            consumeOperationStrategy.Is_Donate_Voucher = info.Is_Donate_Voucher;
            consumeOperationStrategy.Is_Discount_Amount = info.Is_Discount_Amount;
            consumeOperationStrategy.Is_Discount_Rate = info.Is_Discount_Rate;
            return consumeOperationStrategy;
        }
    }
}
