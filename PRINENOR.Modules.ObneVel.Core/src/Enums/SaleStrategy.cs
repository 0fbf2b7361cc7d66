/*
 * Declares the marketing strategy enums with explicit values, plus SaleStrategyConverter, which
 * turns those values into Chinese labels. StrategyStatus runs 0 not enabled, 1 enabled and 2
 * disabled; BizType is 1 charge and 2 consume; LimitCustomerType is 1 member, 2 散客 and 3 all. Each
 * nested converter has a plain overload and an HTML overload. Both return null or empty input
 * untouched, parse the rest case-insensitively and switch on the member. Because the numbers
 * overlap, a stored "2" reads differently depending on which converter is handed it.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 营销策略相关的各种状态枚举
    /// </summary>
    public class SaleStrategy
    {
        /// <summary>
        /// 策略业务状态
        /// </summary>
        public enum StrategyStatus
        {
            /// <summary>
            /// 未启用
            /// </summary>
            Initial = 0,
            /// <summary>
            /// 已启用
            /// </summary>
            Enabled = 1,
            /// <summary>
            /// 已停用
            /// </summary>
            Disabled = 2
        }



        /// <summary>
        /// 业务类型
        /// </summary>
        public enum BizType
        {
            /// <summary>
            /// 充值
            /// </summary>
            Charge = 1,
            /// <summary>
            /// 消费
            /// </summary>
            Consume = 2
        }



        /// <summary>
        /// 优惠限制客户类型
        /// </summary>
        public enum LimitCustomerType
        {
            /// <summary>
            /// 会员
            /// </summary>
            Member = 1,
            /// <summary>
            /// 散客
            /// </summary>
            FreeCustomer = 2,
            /// <summary>
            /// 全部
            /// </summary>
            All = 3
        }
    }




    /// <summary>
    /// 营销策略相关状态枚举转换器
    /// </summary>
    public class SaleStrategyConverter
    {
        /// <summary>
        /// 营销策略之【策略业务状态】 枚举转换器
        /// </summary>
        public class StrategyStatusConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // A null or "" status passes through as it is, so blank input shows blank instead
                // of making Enum.Parse throw.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Worked values: "0" gives "未启用", "1" gives "已启用" and "2" gives "已停用". "enabled"
                // also works since case is ignored, while "5" parses to an undefined value and is
                // returned as "5".
                SaleStrategy.StrategyStatus cvt = (SaleStrategy.StrategyStatus)Enum.Parse(typeof(SaleStrategy.StrategyStatus), value.ToString(), true);
                switch(cvt)
                {
                    case SaleStrategy.StrategyStatus.Initial:
                        return "未启用";
                    case SaleStrategy.StrategyStatus.Enabled:
                        return "已启用";
                    case SaleStrategy.StrategyStatus.Disabled:
                        return "已停用";
                    default:
                        // The default also covers comma lists: "Enabled, Disabled" parses to 1|2 =
                        // 3, which is not a member, so the input string is returned.
                        return value.ToString();
                }
            }

            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <param name="showColor"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // The same pass-through for null and "" applies here, so this overload never wraps
                // an empty value in markup.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Initial is shown black, Enabled green and Disabled light grey, giving each of
                // the three states its own colour.
                SaleStrategy.StrategyStatus cvt = (SaleStrategy.StrategyStatus)Enum.Parse(typeof(SaleStrategy.StrategyStatus), value.ToString(), true);
                switch (cvt)
                {
                    case SaleStrategy.StrategyStatus.Initial:
                        return "<font color='#000000'>未启用</font>";
                    case SaleStrategy.StrategyStatus.Enabled:
                        return "<font color='green'>已启用</font>";
                    case SaleStrategy.StrategyStatus.Disabled:
                        return "<font color='#aaaaaa'>已停用</font>";
                    default:
                        return value.ToString();
                }
            }
        }


        /// <summary>
        /// 营销策略之【业务类型】 枚举转换器
        /// </summary>
        public class BizTypeConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Null or "" is returned untouched before any parsing.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // "1" reads "充值" and "2" reads "消费". "0" names no BizType member and comes back as
                // "0", and "consume" in lower case still matches Consume.
                SaleStrategy.BizType cvt = (SaleStrategy.BizType)Enum.Parse(typeof(SaleStrategy.BizType), value.ToString(), true);
                switch (cvt)
                {
                    case SaleStrategy.BizType.Charge:
                        return "充值";
                    case SaleStrategy.BizType.Consume:
                        return "消费";
                    default:
                        return value.ToString();
                }
            }

            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <param name="showColor"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // Blank input skips the parse here as well, so no tag is built around it.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Both business types use one black tag, so this overload only adds markup to the
                // plain labels.
                SaleStrategy.BizType cvt = (SaleStrategy.BizType)Enum.Parse(typeof(SaleStrategy.BizType), value.ToString(), true);
                switch (cvt)
                {
                    case SaleStrategy.BizType.Charge:
                        return "<font color='#000000'>充值</font>";
                    case SaleStrategy.BizType.Consume:
                        return "<font color='#000000'>消费</font>";
                    default:
                        return value.ToString();
                }
            }
        }



        /// <summary>
        /// 营销策略之 优惠限制客户类型 枚举转换器
        /// </summary>
        public class LimitCustomerTypeConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Blank input skips parsing and is returned as given.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // "1" gives "会员", "2" gives "散客" and "3" gives "全部". Because Enum.Parse ORs
                // comma-separated names, "Member, FreeCustomer" yields 1|2 = 3 and also reads
                // "全部".
                SaleStrategy.LimitCustomerType cvt = (SaleStrategy.LimitCustomerType)Enum.Parse(typeof(SaleStrategy.LimitCustomerType), value.ToString(), true);
                switch (cvt)
                {
                    case SaleStrategy.LimitCustomerType.Member:
                        return "会员";
                    case SaleStrategy.LimitCustomerType.FreeCustomer:
                        return "散客";
                    case SaleStrategy.LimitCustomerType.All:
                        return "全部";
                    default:
                        return value.ToString();
                }
            }

            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <param name="showColor"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // Null and "" are returned before the markup is chosen, matching the plain
                // overload.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // All three customer types share the black tag. A value such as "4" matches no
                // case and is returned without markup.
                SaleStrategy.LimitCustomerType cvt = (SaleStrategy.LimitCustomerType)Enum.Parse(typeof(SaleStrategy.LimitCustomerType), value.ToString(), true);
                switch (cvt)
                {
                    case SaleStrategy.LimitCustomerType.Member:
                        return "<font color='#000000'>会员</font>";
                    case SaleStrategy.LimitCustomerType.FreeCustomer:
                        return "<font color='#000000'>散客</font>";
                    case SaleStrategy.LimitCustomerType.All:
                        return "<font color='#000000'>全部</font>";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
