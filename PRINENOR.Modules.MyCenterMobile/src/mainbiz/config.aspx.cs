/*
 * Loads the current member's record by the MemberID the base page supplies, and resolves that
 * member's level name. If no such member exists, the response is ended with a message. A failed
 * level lookup yields a fallback text instead of an error.
 */
using System;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.MyCenterMobile.mainbiz
{
    public partial class config : BasePage_Admin
    {
        public MemberBasicInfo memberInfo;
        public string memberLevelName;
        private string memberID;
        private void Page_Load(object sender, EventArgs e)
        {
            memberID = MemberID;
            // When MemberID is empty, both memberInfo and memberLevelName stay null.
            if (!string.IsNullOrEmpty(memberID))//根据会员ID获取会员信息
            {
                memberInfo = Member.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("ID为 " + memberID + " 的会员不存在！");
                    Response.End();
                }
                try
                {
                    // A null level entry makes the Level_Name access throw, so that case also
                    // falls into the catch, like any lookup error.
                    memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    memberLevelName = "会员级别未知……";
                }
            }
        }
    }
}
