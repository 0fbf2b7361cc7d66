/*
 * Converts a gift's stored release status to a Chinese label through the nested
 * ReleaseStatusConverter, with a plain overload and one returning HTML font markup. Input is
 * parsed case-insensitively into Gift.ReleaseStatus, so either the member name or its number
 * works.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// 礼品上架状态枚举转换器
    /// </summary>
    public class GiftConverter
    {
        /// <summary>
        /// 礼品上架状态枚举转换器
        /// </summary>
        public class ReleaseStatusConverter
        {
            /// <summary>
            /// For example, "1" or "released" parses to Released and yields 已上架, "0" yields 未上架,
            /// and "5" parses to an unnamed value and is returned as "5".
            /// </summary>
            public static string Convert_Value_ToText(string value)
            {
                // Null or empty input is returned unchanged, so it never reaches Enum.Parse.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                Gift.ReleaseStatus vc = (Gift.ReleaseStatus)(System.Enum.Parse(typeof(Gift.ReleaseStatus), value.ToString(), true));
                switch (vc)
                {
                    case Gift.ReleaseStatus.Released:
                        return "已上架";
                    case Gift.ReleaseStatus.UnReleased:
                        return "未上架";
                    default:
                        return value.ToString();
                }
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                Gift.ReleaseStatus vc = (Gift.ReleaseStatus)(System.Enum.Parse(typeof(Gift.ReleaseStatus), value.ToString(), true));
                switch (vc)
                {
                    case Gift.ReleaseStatus.Released:
                        // Released items show black and unreleased ones grey.
                        return "<font color='#000000'>已上架</font>";
                    case Gift.ReleaseStatus.UnReleased:
                        return "<font color='#aaaaaa'>未上架</font>";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
