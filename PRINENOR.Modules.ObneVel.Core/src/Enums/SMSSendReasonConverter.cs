/*
 * Parses an SMS send reason into SMSSendReason and returns one of seven Chinese labels, such as
 * activity notice or birthday greeting; a numeric value naming no member is echoed back.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    public class SMSSendReasonConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Input must not be blank, since null or empty throws; member names match in any
            // letter case.
            SMSSendReason reason = (SMSSendReason)Enum.Parse(typeof(SMSSendReason), value.ToString(), true);
            switch (reason)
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

                case SMSSendReason.OtherReason:
                    return "其他目的";
            }

            return value.ToString();
        }
    }
}
