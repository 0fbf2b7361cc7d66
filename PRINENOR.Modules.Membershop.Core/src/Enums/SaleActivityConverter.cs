/*
 * Converts the three SaleActivity enums stored as text (business type, eligible customer type and
 * strategy status) into Chinese labels, with one nested converter each. Every method returns null
 * or empty input unchanged, then parses the text case-insensitively into the matching enum, so
 * either the member name or its number is accepted, and switches on the result. The plain
 * overloads return bare labels, and the two-argument overloads wrap the same labels in HTML font
 * tags.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class SaleActivityConverter
    {
        /// <summary>
        /// 会员优惠活动策略的业务类型
        /// </summary>
        public class BizTypeConverter
        {
            /// <summary>
            /// 会员优惠活动策略的业务类型的枚举描述信息获取函数
            /// </summary>
            /// <param name="value">业务类型枚举对应的键值</param>
            /// <returns>业务类型的枚举对应描述信息</returns>
            public static string Convert_Value_ToText(string value)
            {
                // Returning the input keeps blank fields blank and stops Enum.Parse from throwing
                // on empty text.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // For example, "1" or "charge" gives Charge and 充值, and "2" gives Consume and 消费.
                // "3" parses to an unnamed value and is echoed by the default branch.
                SaleActivity.BizType vc = (SaleActivity.BizType)(System.Enum.Parse(typeof(SaleActivity.BizType), value.ToString(), true));
                switch (vc)
                {
                    case SaleActivity.BizType.Charge:
                        return "充值";
                    case SaleActivity.BizType.Consume:
                        return "消费";
                    default:
                        // Only numbers without a member reach here; unknown names throw
                        // ArgumentException from Enum.Parse instead.
                        return value.ToString();
                }
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                SaleActivity.BizType vc = (SaleActivity.BizType)(System.Enum.Parse(typeof(SaleActivity.BizType), value.ToString(), true));
                switch (vc)
                {
                    case SaleActivity.BizType.Charge:
                        // Both business types use the same black color.
                        return "<font color='#000000'>充值</font>";
                    case SaleActivity.BizType.Consume:
                        return "<font color='#000000'>消费</font>";
                    default:
                        return value.ToString();
                }
            }
        }

        /// <summary>
        /// 会员优惠活动的适应客户类型
        /// </summary>
        public class LimitCustomerTypeConverter
        {
            /// <summary>
            /// 会员优惠活动的适应客户类型的枚举描述信息获取函数
            /// </summary>
            /// <param name="value">适应客户类型枚举对应的键值</param>
            /// <returns>适应客户类型的枚举对应描述信息</returns>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // "1" is Member, "2" is FreeCustomer and "3" is All, which is shown as 全部.
                SaleActivity.LimitCustomerType vc = (SaleActivity.LimitCustomerType)(System.Enum.Parse(typeof(SaleActivity.LimitCustomerType), value.ToString(), true));
                switch (vc)
                {
                    case SaleActivity.LimitCustomerType.Member:
                        return "会员";
                    case SaleActivity.LimitCustomerType.FreeCustomer:
                        return "散客";
                    case SaleActivity.LimitCustomerType.All:
                        return "全部";
                    default:
                        // Numbers outside 1 to 3 parse without error and are returned unchanged.
                        return value.ToString();
                }
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                SaleActivity.LimitCustomerType vc = (SaleActivity.LimitCustomerType)(System.Enum.Parse(typeof(SaleActivity.LimitCustomerType), value.ToString(), true));
                switch (vc)
                {
                    case SaleActivity.LimitCustomerType.Member:
                        // All three customer types share black, so color does not distinguish
                        // them.
                        return "<font color='#000000'>会员</font>";
                    case SaleActivity.LimitCustomerType.FreeCustomer:
                        return "<font color='#000000'>散客</font>";
                    case SaleActivity.LimitCustomerType.All:
                        return "<font color='#000000'>全部</font>";
                    default:
                        return value.ToString();
                }
            }
        }

        /// <summary>
        /// 会员优惠活动策略的状态
        /// </summary>
        public class StrategyStatusConverter
        {
            /// <summary>
            /// 会员优惠活动策略的状态的枚举描述信息获取函数
            /// </summary>
            /// <param name="value">策略状态枚举对应的键值</param>
            /// <returns>策略状态的枚举对应描述信息</returns>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // StrategyStatus starts at 0, so "0" is a valid Initial value here and is shown as
                // a label, not treated as missing.
                SaleActivity.StrategyStatus vc = (SaleActivity.StrategyStatus)(System.Enum.Parse(typeof(SaleActivity.StrategyStatus), value.ToString(), true));
                switch (vc)
                {
                    case SaleActivity.StrategyStatus.Initial:
                        // The label reads as not yet enabled, which sets it apart from Disabled,
                        // shown as 已停用.
                        return "未启用";
                    case SaleActivity.StrategyStatus.Enabled:
                        return "已启用";
                    case SaleActivity.StrategyStatus.Disabled:
                        return "已停用";
                    default:
                        // "3" and above parse but have no member, and they return unchanged.
                        return value.ToString();
                }
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                SaleActivity.StrategyStatus vc = (SaleActivity.StrategyStatus)(System.Enum.Parse(typeof(SaleActivity.StrategyStatus), value.ToString(), true));
                switch (vc)
                {
                    case SaleActivity.StrategyStatus.Initial:
                        return "<font color='#000000'>未启用</font>";
                    case SaleActivity.StrategyStatus.Enabled:
                        // Enabled strategies show green, initial ones black and disabled ones
                        // grey.
                        return "<font color='green'>已启用</font>";
                    case SaleActivity.StrategyStatus.Disabled:
                        return "<font color='#aaaaaa'>已停用</font>";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
