/*
 * Every member page runs this gate. After base initialisation it stops the response if the shop is
 * disabled. It then requires a logged-on member and stores that member's ID and name for
 * subclasses.
 */
using System;
using System.Web;
using System.Web.UI;

using PRINENOR.Modules.Shop.Core.Business;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Shop.Core;

namespace PRINENOR.Modules.Shop.Templates.standard.ClassLibrary
{
    /// <summary>
    /// 描 述：商城会员页面基类
    /// </summary>
    public class BasePage_Member : BasePage
    {
        private string memberID = "";

        protected string MemberID { get { return memberID; } }

        private string memberName = "";

        protected string MemberName { get { return memberName; } }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!this.SystemConfig.BizConfigInfo.Shop_Enabled)
            {
                this.Response.Write("商城已关闭！");
                this.Response.End();
            }

            // The login check runs only when the shop is enabled, because Response.End stops the
            // response first. Redirect with true ends the response, so subclass code runs only
            // after MemberIsLogon has filled memberID and memberName.
            if (!PRINENOR.Modules.Shop.Core.Membership.MemberIsLogon(out memberID, out memberName))
            {
                Response.Redirect(Config.ShopRoot + "/member_login.aspx", true);
            }
        }
    }//end Class BasePage_Member
}
