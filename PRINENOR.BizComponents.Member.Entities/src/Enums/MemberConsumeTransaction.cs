/*
 * Groups the enums used for member consumption records with a converter that turns a stored
 * ConsumeType value into a display label. Callers pass the value as a string, either a name or a
 * number. They ask for plain text or for a label wrapped in an HTML font tag. The converter parses
 * the string case-insensitively with Enum.Parse and returns the input unchanged for values that
 * have no label.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    public class MemberConsumeTransaction
    {
        public class Converter
        {
            public class ConsumeTypeConverter
            {

                /// <summary>
                /// Null or empty input is returned unchanged before parsing, so only non-empty
                /// strings reach Enum.Parse. An unknown name there throws ArgumentException, while
                /// an undefined number such as "5" parses and lands in the default branch.
                /// </summary>
                public static string Convert_Value_ToText(string value, bool showColor)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        return value;
                    }
                    ConsumeType InstanceValue = (ConsumeType)Enum.Parse(typeof(ConsumeType), value.ToString(), true);
                    if (showColor)
                    {
                        switch (InstanceValue)
                        {
                            case ConsumeType.ConsumeInMemberShop:
                                return "<font color='#000000'>线下消费</font>";
                            case ConsumeType.ConsumeOnShop:
                                return "<font color='#000000'>商城消费</font>";
                            default:
                                // Returns the caller's original string, not a parsed name, so "5"
                                // comes back as "5".
                                return value.ToString();
                        }
                    }
                    else
                    {
                        switch (InstanceValue)
                        {
                            case ConsumeType.ConsumeInMemberShop:
                                return "线下消费";
                            case ConsumeType.ConsumeOnShop:
                                return "商城消费";
                            default:
                                return value.ToString();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public enum ConsumeType
        {
            /// <summary>
            /// 在线下会员店消费
            /// </summary>
            ConsumeInMemberShop = 1,
            /// <summary>
            /// 在商城消费
            /// </summary>
            ConsumeOnShop = 2
        }

        /// <summary>
        /// Members start at 1, so default(SettleType), the value of an unassigned field, is 0 and
        /// matches none of them.
        /// </summary>
        public enum SettleType
        {
            /// <summary>
            /// 按会币收费项目结算
            /// </summary>
            ByChargeItem = 1,

            /// <summary>
            /// 按点数卡收费项目结算
            /// </summary>
            ByPointCard = 2,

            /// <summary>
            /// 按会员收费项目结算
            /// </summary>
            ByMemberChargeItem = 3,

            /// <summary>
            /// 直接结算
            /// </summary>
            BySimple = 4
        }

        /// <summary>
        /// 数据来源
        /// </summary>
        public enum DataFromType
        {
            /// <summary>
            /// 会员系统
            /// </summary>
            InternalSystem = 1,

            /// <summary>
            /// 外部系统
            /// </summary>
            ExternalSystem = 2
        }
    }
}
