/*
 * Converts a stored SMS send reason into its Chinese label by parsing the text case-insensitively
 * into SMSSendReason and switching over eight cases, from activity notices to other purposes.
 * There is only a plain-text overload.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.SMS
{
    /// <summary>
    /// 短信 - 发送目的 - SMSSendReason
    /// </summary>
    public class SMSSendReasonConverter
    {
        /// <summary>
        /// 短信 - 发送目的 - SMSSendReason
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Null input throws NullReferenceException, and empty or unrecognised names throw
            // ArgumentException; neither is caught here.
            SMSSendReason vc = (SMSSendReason)(System.Enum.Parse(typeof(SMSSendReason), value.ToString(), true));
            switch (vc)
            {
                case SMSSendReason.ActivityNotify:
                    return "活动通知";
                case SMSSendReason.ProductCommand:
                    return "产品推介";
                case SMSSendReason.BirthdayGreet:
                    return "生日祝福";
                case SMSSendReason.FestivalGreet:
                    return "节日祝福";
                case SMSSendReason.MemberGreet:
                    return "会员关怀";
                case SMSSendReason.BizNotify:
                    return "业务通知";
                case SMSSendReason.ServiceExpireNotify:
                    return "服务到期通知";
                case SMSSendReason.OtherReason:
                    return "其他目的";
                default:
                    // Any parsed value outside those eight cases returns the input text.
                    return value.ToString();
            }
        }
    }
}
