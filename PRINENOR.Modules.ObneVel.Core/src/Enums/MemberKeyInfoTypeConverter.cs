/*
 * Maps a MemberKeyInfoType string to the Chinese name of a member field, such as card number,
 * mobile number, balance or points. It has a single plain overload and no markup variant.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    /// <summary>
    /// 会员关键信息类型 枚举转换器
    /// </summary>
    public class MemberKeyInfoTypeConverter
    {
        /// <summary>
        /// 枚举值 -> 显示文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // Case is ignored, so "mobileno" gives "手机号". Null fails in ToString, and empty or
            // unknown names throw ArgumentException. A number that matches none of the nine
            // labelled members is returned unchanged.
            MemberKeyInfoType st = (MemberKeyInfoType)Enum.Parse(typeof(MemberKeyInfoType), value.ToString(), true);
            switch (st)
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
                default:
                    return value.ToString();
            }
        }
    }
}
