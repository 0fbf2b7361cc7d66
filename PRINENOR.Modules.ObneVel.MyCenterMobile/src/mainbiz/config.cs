/*
 * Loads the signed-in member's basic record and level name into public fields for the account
 * information page on every request, postbacks included. When MemberID is empty, nothing is loaded
 * and both fields stay null. When no member matches, the request ends with a not-found message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz
{
    /// <summary>
    /// 账户信息
    /// </summary>
    public partial class config : BasePage_Admin
    {
        #region -- 公共字段 --

        /// <summary>
        /// 会员基本信息
        /// </summary>
        public MemberBasicInfo memberInfo;
        public string memberLevelName;
        #endregion

        #region -- 私有字段 --

        private string memberID;

        #endregion

        #region -- Private Methods --

        private void Page_Load(object sender, EventArgs e)
        {
            this.memberID = this.MemberID;
            if(!string.IsNullOrEmpty(this.memberID))
            {
                Member objBusiness = new Member();
                this.memberInfo = objBusiness.GetEntity(this.memberID);
                if(memberInfo == null || string.IsNullOrEmpty(this.memberInfo.MemberID))
                {
                    this.Response.Write("ID为 " + this.memberID + " 的会员不存在！");
                    // Ending the response stops execution here, so the level lookup never runs
                    // against a null record.
                    this.Response.End();
                }

                try
                {
                    // A null level entity or any lookup error leaves the fixed unknown-level text
                    // instead of failing the page.
                    this.memberLevelName = new MemberLevelDict().GetEntity(this.memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    this.memberLevelName = "会员级别未知……";
                }
            }
        }
        #endregion
    }
}
