/*
 * Fills the values the master page's markup shows: the logged-in member's ID and name from
 * session, and company details from a system configuration. The configuration is kept in the
 * application cache and is reloaded only when missing. Page_Load must run before the markup reads
 * these properties.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.Core.Config;


namespace PRINENOR.Modules.MyCenter
{
    public class masterPage1 : System.Web.UI.MasterPage
    {
        protected ContentPlaceHolder pageTitle;
        protected ContentPlaceHolder headHtml;
        protected ContentPlaceHolder mainContent;

        /// <summary>
        /// Stays empty when the session holds no login info, so MemberID renders as empty for
        /// anonymous visitors.
        /// </summary>
        private string memberID = "";
        protected string MemberID{get{return memberID;}}

        private string memberName = "";
        protected string MemberName { get { return memberName; } }

        private string companyName = "XXX";
        protected string CompanyName { get { return companyName; } }

        private string companyShortName = "XXX";
        protected string CompanyShortName { get { return companyShortName; } }

        private string companyPhone = "";
        protected string CompanyPhone { get { return companyPhone; } }

        private SystemConfig _SystemConfig;
        protected SystemConfig SystemConfig { get { return  _SystemConfig; } }
        

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.Session["MEMBER_LOGININFO"] != null)
            {
                // The session entry must be a MemberBasicInfo or this cast throws.
                MemberBasicInfo memberInfo = (MemberBasicInfo)this.Session["MEMBER_LOGININFO"];
                memberID = memberInfo.MemberID;
                memberName = memberInfo.MemberName;
            }

            //系统基础设置
            _SystemConfig = (SystemConfig)Cache["SYSTEM_BIZCONFIG"];
            if (_SystemConfig == null)
            {
                SystemConfig.Load(out _SystemConfig);
                // Sliding 20-minute expiration with no dependency, so the entry lives while
                // requests keep reading it. Configuration changes appear only after it drops.
                Cache.Insert("SYSTEM_BIZCONFIG", _SystemConfig, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
            }

            // Overwrites the field initializers on every load.
            companyName = SystemConfig.BizConfigInfo.CompanyName;
            companyShortName = SystemConfig.BizConfigInfo.CompanyShortName;
            companyPhone = SystemConfig.BizConfigInfo.CompanyPhone;
        }
    }
}
