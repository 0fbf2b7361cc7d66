/*
 * Turns a strategy code into a prepared recharge or consumption strategy entity. Each builder
 * loads the record through SaleStretegyHelper and throws if no code came back. It then derives
 * "applies to all" flags from the limit fields and attaches the rule list stored under that code
 * in the caller's dictionary. Finally it appends four condition channels: age, sex, customer type
 * and member level.
 */
using System;
using System.Collections.Generic;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    class SaleStrategyBuilder
    {
        /// <summary>
        /// Requires a non-null strategyRules dictionary; a missing key or a null list leaves the
        /// entity's own DonateAmountRules as they were.
        /// </summary>
        public static ChargeSaleStrategyEntity CreateChargeSaleStrategy(string strategyCode, Dictionary<string, List<SSDonateAmountRuleInfo>> strategyRules)
        {
            ChargeSaleStrategyEntity chargeEntity = new SaleStretegyHelper().GetChargeStrategyEntity(strategyCode);
            // An empty code after loading is taken to mean the code was not found, so the method
            // throws instead of returning a half-built entity.
            if (string.IsNullOrEmpty(chargeEntity.Strategy_Code))
            {
                throw new Exception("未能找到代码为" + strategyCode + "的营销策略");
            }
            bool isAllSex = chargeEntity.Limit_Sex == "" ? true : false;
            bool isAllAge = chargeEntity.Limit_Age_Range == "" ? true : false;
            bool isAllCustomerType = false;
            bool isFreeCustomer = false;
            // ToString("d") gives the enum's underlying number as text, so Limit_Customer_Type
            // must hold that numeric string. Example: the All value sets both flags, FreeCustomer
            // sets only isFreeCustomer, and any other value leaves both false.
            if (chargeEntity.Limit_Customer_Type == LimitCustomerType.All.ToString("d"))
            {
                isAllCustomerType = true;
            }
            if (isAllCustomerType == true || chargeEntity.Limit_Customer_Type == LimitCustomerType.FreeCustomer.ToString("d"))
            {
                isFreeCustomer = true;
            }
            List<SSDonateAmountRuleInfo> donateAmountRule = null;
            if (strategyRules.TryGetValue(strategyCode, out donateAmountRule) && donateAmountRule != null)
            {
                chargeEntity.DonateAmountRules = donateAmountRule;
            }

            // The age and sex channels receive only their all-flags, and their code arrays are
            // passed as null.
            string[] ageRangeCodes = null;
            string[] sexCodes = null;
            string[] memberTypeCodes = null;
            // Splitting "" yields one empty element, so a strategy with no level limit still hands
            // the level channel a one-item array.
            string[] memberLevelCodes = chargeEntity.Limit_Member_Level.Split(new char[] { ',' });
            // With the All type, memberTypeCodes stays null; otherwise it holds exactly the one
            // raw type code.
            if (chargeEntity.Limit_Customer_Type != LimitCustomerType.All.ToString("d"))
            {
                memberTypeCodes = new string[] { chargeEntity.Limit_Customer_Type };
            }

            var age = new AgeChannel(chargeEntity.Strategy_Code, isAllAge, ageRangeCodes);
            var sex = new SexChannel(chargeEntity.Strategy_Code, isAllSex, sexCodes);
            var type = new CustomerTypeChannel(chargeEntity.Strategy_Code, isAllCustomerType, memberTypeCodes);
            // The level channel is given isFreeCustomer rather than isAllCustomerType, so the All
            // and FreeCustomer types both pass true to it.
            var level = new MemberLevelChannel(chargeEntity.Strategy_Code, isFreeCustomer, memberLevelCodes);
            // Channels are added in the order age, sex, type, level, and anything iterating the
            // list sees them in that order.
            chargeEntity.SaleStrategyConditionChannels.Add(age);
            chargeEntity.SaleStrategyConditionChannels.Add(sex);
            chargeEntity.SaleStrategyConditionChannels.Add(type);
            chargeEntity.SaleStrategyConditionChannels.Add(level);

            return chargeEntity;
        }

        /// <summary>
        /// Same steps as the recharge builder, but fills DiscountAmountRules.
        /// </summary>
        public static ConsumeSaleStrategyEntity CreateConsumeSaleStrategy(string strategyCode, Dictionary<string, List<SSDiscountAmountRuleInfo>> strategyRules)
        {
            ConsumeSaleStrategyEntity consumeEntity = new SaleStretegyHelper().GetConsumeStrategyEntity(strategyCode);
            if (string.IsNullOrEmpty(consumeEntity.Strategy_Code))
            {
                throw new Exception("未能找到代码为" + strategyCode + "的营销策略");
            }
            bool isAllSex = consumeEntity.Limit_Sex == "" ? true : false;
            bool isAllAge = consumeEntity.Limit_Age_Range == "" ? true : false;
            bool isAllCustomerType = false;
            bool isFreeCustomer = false;
            if (consumeEntity.Limit_Customer_Type == LimitCustomerType.All.ToString("d"))
            {
                isAllCustomerType = true;
            }
            if (isAllCustomerType == true || consumeEntity.Limit_Customer_Type == LimitCustomerType.FreeCustomer.ToString("d"))
            {
                isFreeCustomer = true;
            }
            List<SSDiscountAmountRuleInfo> discountAmountRules = null;
            // As with recharge, the dictionary must not be null, and the assigned list is the
            // caller's own instance, so later changes to it show in the entity.
            if (strategyRules.TryGetValue(strategyCode, out discountAmountRules) && discountAmountRules != null)
            {
                consumeEntity.DiscountAmountRules = discountAmountRules;
            }

            string[] ageRangeCodes = null;
            string[] sexCodes = null;
            string[] memberTypeCodes = null;
            string[] memberLevelCodes = consumeEntity.Limit_Member_Level.Split(new char[] { ',' });
            if (consumeEntity.Limit_Customer_Type != LimitCustomerType.All.ToString("d"))
            {
                memberTypeCodes = new string[] { consumeEntity.Limit_Customer_Type };
            }

            var age = new AgeChannel(consumeEntity.Strategy_Code, isAllAge, ageRangeCodes);
            var sex = new SexChannel(consumeEntity.Strategy_Code, isAllSex, sexCodes);
            var type = new CustomerTypeChannel(consumeEntity.Strategy_Code, isAllCustomerType, memberTypeCodes);
            var level = new MemberLevelChannel(consumeEntity.Strategy_Code, isFreeCustomer, memberLevelCodes);
            // The freshly loaded consume entity starts with an empty channel list, so after these
            // four calls it holds exactly these channels.
            consumeEntity.SaleStrategyConditionChannels.Add(age);
            consumeEntity.SaleStrategyConditionChannels.Add(sex);
            consumeEntity.SaleStrategyConditionChannels.Add(type);
            consumeEntity.SaleStrategyConditionChannels.Add(level);

            return consumeEntity;
        }
    }
}
