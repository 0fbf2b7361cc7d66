/*
 * Converts member product-service enums stored as text into Chinese labels, through
 * RenewIntentionConverter for renewal intention and StatusConverter for record status. Each method
 * returns null or empty input unchanged. Otherwise it parses the text case-insensitively into the
 * matching ProductService enum and switches on it. Only StatusConverter has an overload that wraps
 * labels in HTML font tags.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.MemberService
{
    public class ProductServiceConverter
    {
        /// <summary>
        /// 续期意向转换器
        /// </summary>
        public class RenewIntentionConverter
        {
            /// <summary>
            /// 续期意向转化器
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // The empty check runs before parsing because Enum.Parse throws ArgumentException
                // on empty text.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // RenewIntention starts at 1 and counts up, so "1" gives 不确定, "2" gives 不续期 and
                // "3" gives 续期. Names such as "renew" also match, since case is ignored.
                ProductService.RenewIntention vc = (ProductService.RenewIntention)(System.Enum.Parse(typeof(ProductService.RenewIntention), value.ToString(), true));
                switch (vc)
                {
                    case ProductService.RenewIntention.NotSure:
                        return "不确定";
                    case ProductService.RenewIntention.NotRenew:
                        return "不续期";
                    case ProductService.RenewIntention.Renew:
                        return "续期";
                    default:
                        // A number with no member, such as "0" or "4", still parses and lands
                        // here, so the caller's text is returned.
                        return value.ToString();
                }
            }
        }

        /// <summary>
        /// 状态转换器
        /// </summary>
        public class StatusConverter
        {
            /// <summary>
            /// 状态转化器
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Status numbers follow the same pattern: "1" is Normal (正常) and "2" is Invalid
                // (已作废). Unknown names throw ArgumentException.
                ProductService.Status vc = (ProductService.Status)(System.Enum.Parse(typeof(ProductService.Status), value.ToString(), true));
                switch (vc)
                {
                    case ProductService.Status.Normal:
                        return "正常";
                    case ProductService.Status.Invalid:
                        return "已作废";
                    default:
                        // Numbers other than 1 and 2 parse without error and are echoed back here.
                        return value.ToString();
                }
            }

            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                ProductService.Status vc = (ProductService.Status)(System.Enum.Parse(typeof(ProductService.Status), value.ToString(), true));
                switch (vc)
                {
                    case ProductService.Status.Normal:
                        // Valid records show black and voided ones grey.
                        return "<font color='#000000'>正常</font>";
                    case ProductService.Status.Invalid:
                        return "<font color='#aaaaaa'>已作废</font>";
                    default:
                        return value.ToString();
                }
            }
        }
    }


}
