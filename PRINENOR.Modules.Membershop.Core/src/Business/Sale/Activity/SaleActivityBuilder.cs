/*
 * Turns a stored sale activity into a charge or consume entity ready for matching. Each method
 * loads the activity through SaleActivityHelper and throws if no code came back. It then derives
 * no-limit flags from the limit strings, attaches the activity's amount rules from the given
 * dictionary, and appends four condition channels in the fixed order age, sex, customer type,
 * member level. The two methods follow the same steps and differ only in the entity and rule
 * types.
 */
using System;
using System.Collections.Generic;

using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;

namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    internal class SaleActivityBuilder
    {
        public static ChargeSaleActivityEntity CreateChargeSaleActivity(string strategyCode, Dictionary<string, List<SADonateAmountRuleInfo>> strategyRules)
        {
            ChargeSaleActivityEntity chargeOperationStrategy = new SaleActivityHelper().GetChargeStrategyEntity(strategyCode);
            // A null code also reads as "" through the getter, so both cases are treated as not
            // found. The method throws before any channel is built.
            if (string.IsNullOrEmpty(chargeOperationStrategy.Activity_Code))
            {
                throw new Exception("未能找到编码为" + strategyCode + "的营销活动");
            }
                        
            // Only an exact "" means unlimited. A stored null also qualifies because the getter
            // returns "", but whitespace counts as a limit.
            bool isNoSexLimit = chargeOperationStrategy.Limit_Sex == "" ? true : false;
            bool isNoAgeLimit = chargeOperationStrategy.Limit_Age_Range == "" ? true : false;
            bool isNoCustomerTypeLimit = false;
            bool isNoMemberLevelLimit = false;

            // The stored value must be the enum's integer written as decimal text. An enum name
            // such as "All" would not match.
            if(chargeOperationStrategy.Limit_Customer_Type==((int)LimitCustomerType.All).ToString("d"))
            {
                isNoCustomerTypeLimit = true;
            }

            // For All or FreeCustomer, the member-level channel is built as unlimited. For
            // example, a value equal to All's code sets both flags true, while any value other
            // than All's or FreeCustomer's leaves both false.
            if (isNoCustomerTypeLimit || chargeOperationStrategy.Limit_Customer_Type == ((int)LimitCustomerType.FreeCustomer).ToString("d"))
            {
                isNoMemberLevelLimit = true;
            }

            List<SADonateAmountRuleInfo> donateAmountRule = null;
            // Rules are looked up by the strategyCode argument, not by the loaded Activity_Code. A
            // missing key or a null list leaves the entity's empty list in place. Otherwise the
            // dictionary's list instance itself is stored. strategyRules must not be null, or
            // TryGetValue throws.
            if(strategyRules.TryGetValue(strategyCode,out donateAmountRule) && donateAmountRule != null)
            {
                chargeOperationStrategy.DonateAmountRules = donateAmountRule;            
            }

            // The age and sex arrays stay null, so those two channels get a no-limit flag but no
            // values to match.
            string[] ageConditions = null;
            string[] sexConditions = null;
            string[] customerTypeConditions = null;
            // Split always returns at least one element: "" gives [""], and "A,B" gives ["A","B"].
            // The split happens even when the member-level flag is true.
            string[] memberLevelConditions = chargeOperationStrategy.Limit_Member_Level.Split(',');
            // For All, no customer-type condition is passed. Any other value, including
            // FreeCustomer's, becomes a one-element array.
            if (chargeOperationStrategy.Limit_Customer_Type != ((int)LimitCustomerType.All).ToString("d"))
            {
                customerTypeConditions = new string[] { chargeOperationStrategy.Limit_Customer_Type };
            }

            ISaleActivityConditionChannel ageChannel = new AgeChannel(chargeOperationStrategy.Activity_Code, isNoAgeLimit, ageConditions);
            ISaleActivityConditionChannel sexChannel = new SexChannel(chargeOperationStrategy.Activity_Code, isNoSexLimit, sexConditions);
            ISaleActivityConditionChannel customerTypeChannel = new CustomerTypeChannel(chargeOperationStrategy.Activity_Code, isNoCustomerTypeLimit, customerTypeConditions);
            ISaleActivityConditionChannel memberLevelChannel = new MemberLevelChannel(chargeOperationStrategy.Activity_Code, isNoMemberLevelLimit, memberLevelConditions);

            // The channels are appended to the entity's list. A freshly loaded entity starts with
            // an empty list, so it ends up with exactly these four, in this order.
            chargeOperationStrategy.SaleActivityConditionChannels.Add(ageChannel);
            chargeOperationStrategy.SaleActivityConditionChannels.Add(sexChannel);
            chargeOperationStrategy.SaleActivityConditionChannels.Add(customerTypeChannel);
            chargeOperationStrategy.SaleActivityConditionChannels.Add(memberLevelChannel);

            return chargeOperationStrategy;
        }

        /// <summary>
        /// Mirrors CreateChargeSaleActivity step for step, with discount-amount rules in place of
        /// donate-amount rules.
        /// </summary>
        public static ConsumeSaleActivityEntity CreateConsumeSaleActivity(string strategyCode,Dictionary<string,List<SADiscountAmountRuleInfo>> strategyRules)
        {
            ConsumeSaleActivityEntity consumeOperationStrategy = new SaleActivityHelper().GetConsumeStrategyEntity(strategyCode);

            if (string.IsNullOrEmpty(consumeOperationStrategy.Activity_Code))
            {
                throw new Exception("未能找到编码为" + strategyCode + "的营销活动");
            }

            bool isNoSexLimit = consumeOperationStrategy.Limit_Sex == "" ? true : false;
            bool isNoAgeLimit = consumeOperationStrategy.Limit_Age_Range == "" ? true : false;
            bool isNoCustomerTypeLimit = false;
            bool isNoMemberLevelLimit = false;

            if (consumeOperationStrategy.Limit_Customer_Type == ((int)LimitCustomerType.All).ToString("d"))
            {
                isNoCustomerTypeLimit = true;
            }

            if (isNoCustomerTypeLimit || consumeOperationStrategy.Limit_Customer_Type == ((int)LimitCustomerType.FreeCustomer).ToString("d"))
            {
                isNoMemberLevelLimit = true;
            }

            List<SADiscountAmountRuleInfo> discountAmountRule = null;
            if (strategyRules.TryGetValue(strategyCode, out discountAmountRule) && discountAmountRule != null)
            {
                consumeOperationStrategy.DiscountAmountRules = discountAmountRule;
            }

            string[] ageConditions = null;
            string[] sexConditions = null;
            string[] customerTypeConditions = null;
            string[] memberLevelConditions = consumeOperationStrategy.Limit_Member_Level.Split(',');
            if (consumeOperationStrategy.Limit_Customer_Type != ((int)LimitCustomerType.All).ToString("d"))
            {
                customerTypeConditions = new string[] { consumeOperationStrategy.Limit_Customer_Type };
            }

            ISaleActivityConditionChannel ageChannel = new AgeChannel(consumeOperationStrategy.Activity_Code, isNoAgeLimit, ageConditions);
            ISaleActivityConditionChannel sexChannel = new SexChannel(consumeOperationStrategy.Activity_Code, isNoSexLimit, sexConditions);
            ISaleActivityConditionChannel customerTypeChannel = new CustomerTypeChannel(consumeOperationStrategy.Activity_Code, isNoCustomerTypeLimit, customerTypeConditions);
            ISaleActivityConditionChannel memberLevelChannel = new MemberLevelChannel(consumeOperationStrategy.Activity_Code, isNoMemberLevelLimit, memberLevelConditions);

            consumeOperationStrategy.SaleActivityConditionChannels.Add(ageChannel);
            consumeOperationStrategy.SaleActivityConditionChannels.Add(sexChannel);
            consumeOperationStrategy.SaleActivityConditionChannels.Add(customerTypeChannel);
            consumeOperationStrategy.SaleActivityConditionChannels.Add(memberLevelChannel);

            return consumeOperationStrategy;
        }
    }
}
