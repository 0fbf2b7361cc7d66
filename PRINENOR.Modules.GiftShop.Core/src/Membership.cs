/*
 * Reports whether the web session holds a logged-in member, returning the member's ID and name
 * through the ref parameters.
 */
using System.Web;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.GiftShop.Core
{
    /// <summary>
    /// 礼品商城的会员登录状态（会员中心登录后存于会话的会员信息）
    /// </summary>
    public class Membership
    {
        /// <summary>
        /// 会员是否已登录；已登录时回发会员ID和姓名
        /// </summary>
        public static bool MemberIsLogon(ref string memberID, ref string memberName)
        {
            HttpContext context = HttpContext.Current;
            // Missing context, session or MemberBasicInfo gives null; false then leaves both ref
            // arguments unchanged.
            MemberBasicInfo memberInfo = context == null || context.Session == null ? null : context.Session["MEMBER_LOGININFO"] as MemberBasicInfo;
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                return false;
            }
            memberID = memberInfo.MemberID;
            memberName = memberInfo.MemberName;
            return true;
        }
    }
}
