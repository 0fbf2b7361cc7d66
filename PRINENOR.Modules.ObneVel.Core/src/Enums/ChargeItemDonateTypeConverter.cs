/*
 * Converts a ChargeItemDonateType name or number, given as a string, into one of three Chinese
 * donation labels. The second overload returns the same labels as HTML font markup. Each call
 * parses afresh and keeps nothing between calls.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 充值商品退还单赠送类型 枚举转换器
    /// </summary>
    public class ChargeItemDonateTypeConverter
    {
        /// <summary>
        /// 赠送类型 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // With ignoreCase set, "chargedonate" parses to ChargeDonate and returns "充值赠送". Null
            // input fails in ToString, and an empty string or unknown name makes Enum.Parse throw
            // ArgumentException.
            ChargeItemDonateType tp = (ChargeItemDonateType)Enum.Parse(typeof(ChargeItemDonateType), value.ToString(), true);
            switch (tp)
            {
                case ChargeItemDonateType.FreeDonate:
                    return "自由赠送";
                case ChargeItemDonateType.ChargeDonate:
                    return "充值赠送";
                case ChargeItemDonateType.ConsumeDonate:
                    return "消费赠送";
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
            // Only FreeDonate is green; ChargeDonate and ConsumeDonate share the light grey
            // '#aaaaaa'. A numeric string that matches no member is returned as given, without a
            // tag.
            ChargeItemDonateType tp = (ChargeItemDonateType)Enum.Parse(typeof(ChargeItemDonateType), value.ToString(), true);
            switch (tp)
            {
                case ChargeItemDonateType.FreeDonate:
                    return "<font color='green'>自由赠送</font>";
                case ChargeItemDonateType.ChargeDonate:
                    return "<font color='#aaaaaa'>充值赠送</font>";
                case ChargeItemDonateType.ConsumeDonate:
                    return "<font color='#aaaaaa'>消费赠送</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
