/*
 * Maps a MemberKeyInfoType value, given as its name or number in a string, to a Chinese label
 * naming a member field such as card number or balance.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    public class MemberKeyInfoTypeConverter
    {
        public static string Convert_Value_ToText(string value)
        {
            // Parsing is case-insensitive. Null throws NullReferenceException, and empty or
            // unknown names throw ArgumentException. A number matching no member falls to the
            // default branch, which returns the input unchanged.
            MemberKeyInfoType InstanceValue = (MemberKeyInfoType)Enum.Parse(typeof(MemberKeyInfoType), value.ToString(), true);
            switch (InstanceValue)
            {
                case MemberKeyInfoType.CardNo:
                    return "会员卡号";
                case MemberKeyInfoType.MemberLevel:
                    return "会员级别";
                case MemberKeyInfoType.MobileNo:
                    return "手机号";
                case MemberKeyInfoType.Password:
                    return "会员卡密码";
                case MemberKeyInfoType.MemberStatus:
                    return "会员状态";
                case MemberKeyInfoType.MemberAccountBalance:
                    return "账户余额";
                case MemberKeyInfoType.MemberAccountPoints:
                    return "账户积分";
                case MemberKeyInfoType.IntroducerID:
                    return "推荐人ID";
                case MemberKeyInfoType.SalesmanCode:
                    return "客户经理编号";
                case MemberKeyInfoType.Other:
                    return "其他";
                default:
                    return value.ToString();
            }
        }
    }
}
