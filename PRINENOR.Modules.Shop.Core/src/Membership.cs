/*
 * Reports whether a shop member is logged in by reading the MemberBasicInfo kept in session under
 * MEMBER_LOGININFO, and passes out the member's ID and name.
 */
using System;
using System.Web;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.Modules.Shop.Core
{
    /// <summary>
    /// 商城会员的登录状态（会员登录页把会员放在会话的 MEMBER_LOGININFO 中）
    /// </summary>
    public partial class Membership
    {
        public static bool MemberIsLogon(out string memberID, out string memberName)
        {
            // Both outputs are set to null first, so they are defined on every false return.
            memberID = null;
            memberName = null;
            HttpContext context = HttpContext.Current;
            // A missing request or session counts as not logged in instead of throwing, and so
            // does a session entry of another type.
            MemberBasicInfo memberInfo = context == null || context.Session == null ? null : context.Session["MEMBER_LOGININFO"] as MemberBasicInfo;
            if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID)) return false;
            memberID = memberInfo.MemberID;
            memberName = memberInfo.MemberName;
            return true;
        }
    }
}
