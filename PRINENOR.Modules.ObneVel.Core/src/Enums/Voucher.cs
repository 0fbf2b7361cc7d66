/*
 * Declares the voucher usage flag, 0 for unused and 1 for used, and a converter that parses a
 * stored flag string into it and returns the Chinese unused or used label. Blank input is returned
 * unchanged. The showColor overload puts both labels in the same black font tag.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class Voucher
    {
        public enum VoucherUsingFlag
        {
            NoUse = 0,
            Used = 1
        }
    }

    public class VoucherConverter
    {
        public class VoucherUsingFlagConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Because parsing ignores case, "0" or "nouse" maps to unused and "1" or "USED"
                // maps to used; "2" parses but matches no case.
                Voucher.VoucherUsingFlag state = (Voucher.VoucherUsingFlag)Enum.Parse(typeof(Voucher.VoucherUsingFlag), value.ToString(), true);
                switch (state)
                {
                    case Voucher.VoucherUsingFlag.NoUse:
                        return "未用";

                    case Voucher.VoucherUsingFlag.Used:
                        return "已用";
                }

                // That "2" comes back as "2"; a name that is neither a member nor a number makes
                // Enum.Parse throw instead.
                return value.ToString();
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                Voucher.VoucherUsingFlag state = (Voucher.VoucherUsingFlag)Enum.Parse(typeof(Voucher.VoucherUsingFlag), value.ToString(), true);
                switch (state)
                {
                    case Voucher.VoucherUsingFlag.NoUse:
                        return "<font color='#000000'>未用</font>";

                    case Voucher.VoucherUsingFlag.Used:
                        return "<font color='#000000'>已用</font>";
                }

                return value.ToString();
            }
        }
    }
}
