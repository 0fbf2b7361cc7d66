/*
 * Base page for the mobile member center that requires a logged-in member. OnInit reads the login
 * info from session before the base initialization runs, and redirects to the mobile login page
 * when it is absent. It exposes the member's ID and name to derived pages. The response helpers
 * write a plain-text reply and end the request.
 */
using System;
using System.Web;
using System.Web.UI;
using PRINENOR.FX.WebBase;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.MyCenterMobile.WebBase
{
    /// <summary>
    /// BasePage_Admin 的摘要说明
    /// </summary>
    public class BasePage_Admin : BasePage
    {
        /// <summary>
        /// Stays empty until OnInit copies the value from the session.
        /// </summary>
        private string memberID = "";
        /// <summary>
        /// 会员ID
        /// </summary>
        protected string MemberID
        {
            get { return memberID; }
        }

        private string memberName="";
        /// <summary>
        /// 会员姓名
        /// </summary>
        protected string MemberName
        {
            get { return memberName; }
        }

        protected override void OnInit(EventArgs e)
        {
            if (Session["MEMBER_LOGININFO"] == null)
            {
                // Redirect with true ends the request, so derived pages never run without a
                // member.
                Response.Redirect("/mycenter/mobile/login.aspx",true);
            }
            else
            {
                var memberLoginInfo = (PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo)Session["MEMBER_LOGININFO"];
                memberID = memberLoginInfo.MemberID;
                memberName = memberLoginInfo.MemberName;
            }

            base.OnInit(e);
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作成功
        /// </summary>
        protected void ResponseOk()
        {
            // ok is the success text; failures write the caller's message or the word error.
            Response.Write("ok");
            Response.End();
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作失败，并传递错误信息
        /// </summary>
        protected void ResponseError(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// 通知客户端或跳转处理的页面：操作失败
        /// </summary>
        protected void ResponseError()
        {
            Response.Write("error");
            Response.End();
        }
    }
}
