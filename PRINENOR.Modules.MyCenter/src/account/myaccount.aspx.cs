/*
 * Loads the signed-in member's basic record on every request, with no postback check, and exposes
 * it through the public memberInfo field; the page does nothing else.
 */
using System;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.MyCenter.account
{
    public class myaccount : BasePage_Edit
    {
        /// <summary>
        /// 会员信息
        /// </summary>
        public MemberBasicInfo memberInfo=null;

        protected System.Web.UI.WebControls.Label lblFormTitle;

        protected void Page_Load(object sender, EventArgs e)
        {
            memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(base.MemberID);
        }

        
    }
}
