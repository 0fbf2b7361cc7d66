/*
 * Converts a stored gift release status into its Chinese on-shelf or off-shelf label by parsing it
 * into Gift.ReleaseStatus. The plain overload returns the label alone, and the other wraps it in a
 * font tag, black for released and grey for unreleased. Blank input is returned unchanged.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums.GiftShop
{
    public class GiftConverter
    {
        public class ReleaseStatusConverter
        {
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // "1" or "Released" gives the on-shelf label and "0" or "unreleased" gives the
                // off-shelf one; "5" parses but matches neither case.
                Gift.ReleaseStatus state = (Gift.ReleaseStatus)Enum.Parse(typeof(Gift.ReleaseStatus), value.ToString(), true);
                switch (state)
                {
                    case Gift.ReleaseStatus.Released:
                        return "已上架";

                    case Gift.ReleaseStatus.UnReleased:
                        return "未上架";
                }

                return value.ToString();
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                Gift.ReleaseStatus state = (Gift.ReleaseStatus)Enum.Parse(typeof(Gift.ReleaseStatus), value.ToString(), true);
                switch (state)
                {
                    case Gift.ReleaseStatus.Released:
                        return "<font color='#000000'>已上架</font>";

                    case Gift.ReleaseStatus.UnReleased:
                        return "<font color='#aaaaaa'>未上架</font>";
                }

                // For example "5" is returned as "5", without any font tag.
                return value.ToString();
            }
        }
    }
}
