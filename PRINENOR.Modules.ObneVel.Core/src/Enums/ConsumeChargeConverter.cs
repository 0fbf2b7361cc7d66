/*
 * Groups five nested converters that turn ConsumeCharge enum values, passed as strings, into
 * Chinese labels. Each nested class has a plain overload and an overload that returns HTML font
 * markup. Every method takes the same three steps: it returns null or empty input untouched,
 * parses the rest case-insensitively into the enum, then switches on the member. Nothing is cached
 * or shared between calls, so the methods can be called in any order. Two of the converters read
 * the same ChargeBizType enum and differ only in their wording.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 会员收银单枚举转换器
    /// </summary>
    public class ConsumeChargeConverter
    {
        /// <summary>
        /// 客户类型转换器
        /// </summary>
        public class CustomerTypeConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Null and "" are returned as they are, so blank input stays blank instead of
                // reaching Enum.Parse, which would throw. A whitespace-only string is not caught
                // here and still throws.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Names match regardless of case and numeric strings are accepted, so "member"
                // gives "会员". A number that names no member parses without error and falls to the
                // default branch.
                ConsumeCharge.CustomerType cvt = (ConsumeCharge.CustomerType)Enum.Parse(typeof(ConsumeCharge.CustomerType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.CustomerType.FreeCustomer:
                        return "散客";
                    case ConsumeCharge.CustomerType.Member:
                        return "会员";
                    default:
                        // The default returns the caller's own string, for example a digit string
                        // that names no CustomerType member, rather than an empty label.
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
                // The same blank pass-through applies here, so null or "" is never wrapped in
                // markup.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Both labels use the same black '#000000' tag, so this overload differs from the
                // plain one only by the markup around the text.
                ConsumeCharge.CustomerType cvt = (ConsumeCharge.CustomerType)Enum.Parse(typeof(ConsumeCharge.CustomerType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.CustomerType.FreeCustomer:
                        return "<font color='#000000'>散客</font>";
                    case ConsumeCharge.CustomerType.Member:
                        return "<font color='#000000'>会员</font>";
                    default:
                        return value.ToString();
                }
            }
        }


        /// <summary>
        /// 会员收银单之 ChargeBizTypeConverter 枚举转换器
        /// </summary>
        public class ChargeBizTypeConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Same null-or-empty pass-through as the customer type converter, so a null input
                // returns null.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Four ChargeBizType members map to 收银-style labels; for example,
                // "simpleconsumecharge" gives "快速收银". An unknown name throws ArgumentException
                // from Enum.Parse, while an undefined number returns the input unchanged.
                ConsumeCharge.ChargeBizType cvt = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "普通收银";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "划次收银";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "赠品划次";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "快速收银";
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
                // Blank input is returned before parsing, so the markup is only added to parsed
                // values.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Every case wraps its label in the same black font tag, so no business type is
                // visually set apart from the others.
                ConsumeCharge.ChargeBizType cvt = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "<font color='#000000'>普通收银</font>";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "<font color='#000000'>划次收银</font>";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "<font color='#000000'>赠品划次</font>";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "<font color='#000000'>快速收银</font>";
                    default:
                        return value.ToString();
                }
            }
        }


        /// <summary>
        /// 会员收银单之 ConsumeBizTypeConverter 枚举转换器
        /// </summary>
        public class ConsumeBizTypeConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Null or "" is returned untouched, exactly as in the 收银 converter above.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Parses the same ChargeBizType enum as ChargeBizTypeConverter, so one stored
                // value reads "普通收银" there and "普通消费" here. NormalPointConsumeCharge reads "赠品划次"
                // in both.
                ConsumeCharge.ChargeBizType cvt = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "普通消费";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "划次消费";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "赠品划次";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "快速消费";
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
                // The blank check comes first here too, so a null input returns null rather than a
                // tagged string.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // This overload wraps the 消费 wording in black tags, mirroring the plain overload
                // case for case.
                ConsumeCharge.ChargeBizType cvt = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "<font color='#000000'>普通消费</font>";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "<font color='#000000'>划次消费</font>";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "<font color='#000000'>赠品划次</font>";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "<font color='#000000'>快速消费</font>";
                    default:
                        return value.ToString();
                }
            }
        }


        /// <summary>
        /// 会员收银单Operate Type 枚举转换器
        /// </summary>
        public class OperateTypeConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Null and "" come back untouched, which keeps blank operation types from throwing
                // in Enum.Parse.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // OperateType has two labelled members: Charge reads "收银" and Refund reads "退费".
                // Since case is ignored, "refund" is accepted as well.
                ConsumeCharge.OperateType cvt = (ConsumeCharge.OperateType)Enum.Parse(typeof(ConsumeCharge.OperateType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.OperateType.Charge:
                        return "收银";
                    case ConsumeCharge.OperateType.Refund:
                        return "退费";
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
                // The same blank pass-through applies before the markup is chosen.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Both operation labels share one black tag, so refunds are not coloured
                // differently from charges.
                ConsumeCharge.OperateType cvt = (ConsumeCharge.OperateType)Enum.Parse(typeof(ConsumeCharge.OperateType), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.OperateType.Charge:
                        return "<font color='#000000'>收银</font>";
                    case ConsumeCharge.OperateType.Refund:
                        return "<font color='#000000'>退费</font>";
                    default:
                        return value.ToString();
                }
            }
        }


        /// <summary>
        /// 会员收银单之票据状态 枚举转换器
        /// </summary>
        public class BillStatusConverter
        {
            /// <summary>
            /// 枚举值 -> 显示文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // This nested converter shares its name with the namespace-level
                // BillStatusConverter but parses ConsumeCharge.BillStatus. Outside
                // ConsumeChargeConverter it must be reached as
                // ConsumeChargeConverter.BillStatusConverter.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Valid is shown as "正常" and Canceled as "作废". Parsing is case-insensitive, and an
                // undefined number returns the input.
                ConsumeCharge.BillStatus cvt = (ConsumeCharge.BillStatus)Enum.Parse(typeof(ConsumeCharge.BillStatus), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.BillStatus.Valid:
                        return "正常";
                    case ConsumeCharge.BillStatus.Canceled:
                        return "作废";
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
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // Valid renders green and Canceled light grey, making this the only nested
                // converter here that uses a colour other than black.
                ConsumeCharge.BillStatus cvt = (ConsumeCharge.BillStatus)Enum.Parse(typeof(ConsumeCharge.BillStatus), value.ToString(), true);
                switch (cvt)
                {
                    case ConsumeCharge.BillStatus.Valid:
                        return "<font color='green'>正常</font>";
                    case ConsumeCharge.BillStatus.Canceled:
                        return "<font color='#aaaaaa'>作废</font>";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
