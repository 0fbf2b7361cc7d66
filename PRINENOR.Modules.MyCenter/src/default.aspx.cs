/*
 * Loads the signed-in member's profile, level name and last login record into public fields that
 * the page markup reads, then passes the member ID to the consumption-log and appointment-log
 * controls. Nothing is loaded when MemberID is empty. An unknown member ends the response with a
 * message.
 */
using System;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.MyCenter
{
    public partial class _default : BasePage
    {
        public MemberBasicInfo memberInfo;
        public MemberLoginLogInfo lastLoginInfo;
        public string memberLevelName;

        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            memberID=MemberID;
            if (!string.IsNullOrEmpty(memberID))
            {
                memberInfo = Member.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {

                    // Response.End stops the request here, so the lookups below never run against
                    // a null memberInfo.
                    Response.Write("ID为 " + memberID + " 的会员不存在！");
                    Response.End();
                }

                try
                {
                    // Any failure in the level lookup, including a null entity, falls back to the
                    // "unknown level" text instead of failing the page.
                    memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    memberLevelName = "会员级别未知……";
                }
                lastLoginInfo = Member.GetLastLoginInfo(memberID);

                topx_consume_logs1.MemberID = memberID;
                topx_appointment_logs1.MemberID = memberID;
            }
        }
    }
}
