/*
 * Maps a voucher donation type string to one of three Chinese labels, for free, recharge or
 * consumption donation, after parsing it into VoucherDonateType. The second overload returns the
 * same labels as HTML, green for FreeDonate and grey for the other two.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class VoucherDonateTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // There is no blank guard, so null or empty input throws from Enum.Parse.
            VoucherDonateType state = (VoucherDonateType)Enum.Parse(typeof(VoucherDonateType), value.ToString(), true);
            switch (state)
            {
                case VoucherDonateType.FreeDonate:
                    return "自由赠送";

                case VoucherDonateType.ChargeDonate:
                    return "充值赠送";

                case VoucherDonateType.ConsumeDonate:
                    return "消费赠送";
            }

            // Numeric input that names no member is echoed back unchanged.
            return value.ToString();
        }

        public static string Convert_Value_ToText(string value, bool showColor)
        {
            VoucherDonateType state = (VoucherDonateType)Enum.Parse(typeof(VoucherDonateType), value.ToString(), true);
            switch (state)
            {
                case VoucherDonateType.FreeDonate:
                    return "<font color='green'>自由赠送</font>";

                case VoucherDonateType.ChargeDonate:
                    return "<font color='#aaaaaa'>充值赠送</font>";

                case VoucherDonateType.ConsumeDonate:
                    return "<font color='#aaaaaa'>消费赠送</font>";
            }

            return value.ToString();
        }
    }
}
