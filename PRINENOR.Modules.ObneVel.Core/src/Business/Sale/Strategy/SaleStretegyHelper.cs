/*
 * Loads a strategy record by code and copies its sixteen scalar fields one to one into a new
 * recharge or consumption entity. The two methods differ only in the entity type they fill.
 * Neither touches condition channels or rule lists; SaleStrategyBuilder adds those afterwards.
 */
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    public class SaleStretegyHelper
    {
        /// <summary>
        /// 获取充值营销策略实体
        /// </summary>
        /// <returns></returns>
        public ChargeSaleStrategyEntity GetChargeStrategyEntity(string strategyCode)
        {
            ChargeSaleStrategyEntity entity = new ChargeSaleStrategyEntity();
            // If GetEntity returns null, the next line throws NullReferenceException before the
            // builder's empty-code check can run.
            SaleStrategyInfo strategyInfo = new SaleStrategy().GetEntity(strategyCode);
            entity.Strategy_Code = strategyInfo.Strategy_Code;
            entity.Strategy_Name = strategyInfo.Strategy_Name;
            entity.Strategy_Desc = strategyInfo.Strategy_Desc;
            entity.Biz_Type = strategyInfo.Biz_Type;
            entity.Limit_Age_Range = strategyInfo.Limit_Age_Range;
            entity.Limit_Sex = strategyInfo.Limit_Sex;
            entity.Limit_Customer_Type = strategyInfo.Limit_Customer_Type;
            entity.Limit_Member_Level = strategyInfo.Limit_Member_Level;
            // Dates are copied as-is, with no range check here.
            entity.Begin_Date = strategyInfo.Begin_Date;
            entity.End_Date = strategyInfo.End_Date;
            entity.Is_Donate_Amount = strategyInfo.Is_Donate_Amount;
            entity.Is_Donate_Gift = strategyInfo.Is_Donate_Gift;
            entity.Is_Donate_Point = strategyInfo.Is_Donate_Point;
            entity.Is_Donate_Voucher = strategyInfo.Is_Donate_Voucher;
            entity.Is_Discount_Amount = strategyInfo.Is_Discount_Amount;
            entity.Is_Discount_Rate = strategyInfo.Is_Discount_Rate;
            return entity;
        }

        /// <summary>
        /// 获取消费营销策略实体
        /// </summary>
        /// <returns></returns>
        public ConsumeSaleStrategyEntity GetConsumeStrategyEntity(string strategyCode)
        {
            ConsumeSaleStrategyEntity entity = new ConsumeSaleStrategyEntity();
            // Each call builds a new entity, so its channel and discount-rule lists start empty,
            // and null strings copied from the record read back as "" through the entity's
            // getters.
            SaleStrategyInfo strategyInfo = new SaleStrategy().GetEntity(strategyCode);
            entity.Strategy_Code = strategyInfo.Strategy_Code;
            entity.Strategy_Name = strategyInfo.Strategy_Name;
            entity.Strategy_Desc = strategyInfo.Strategy_Desc;
            entity.Biz_Type = strategyInfo.Biz_Type;
            entity.Limit_Age_Range = strategyInfo.Limit_Age_Range;
            entity.Limit_Sex = strategyInfo.Limit_Sex;
            entity.Limit_Customer_Type = strategyInfo.Limit_Customer_Type;
            entity.Limit_Member_Level = strategyInfo.Limit_Member_Level;
            entity.Begin_Date = strategyInfo.Begin_Date;
            entity.End_Date = strategyInfo.End_Date;
            entity.Is_Donate_Amount = strategyInfo.Is_Donate_Amount;
            entity.Is_Donate_Gift = strategyInfo.Is_Donate_Gift;
            entity.Is_Donate_Point = strategyInfo.Is_Donate_Point;
            entity.Is_Donate_Voucher = strategyInfo.Is_Donate_Voucher;
            entity.Is_Discount_Amount = strategyInfo.Is_Discount_Amount;
            entity.Is_Discount_Rate = strategyInfo.Is_Discount_Rate;
            return entity;
        }
    }
}
