/*
 * Logs the member out by clearing the session entry and expiring the member-centre cookie, then
 * sends the browser to login.aspx.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.MyCenterMobile
{
    public partial class logout : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["MEMBER_LOGININFO"] = null;
            HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
            // An expiry one day in the past makes the browser drop the cookie written at login.
            cookie.Expires = DateTime.Now.AddDays(-1);
            Response.Cookies.Add(cookie);
            Response.Redirect("login.aspx", true);
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
}
