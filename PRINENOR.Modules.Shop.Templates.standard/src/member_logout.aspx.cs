/*
 * Logs a member out by clearing the session login entry and sending a same-named cookie dated a
 * day back, which makes the browser drop it, then redirects to the login page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public class member_logout : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {          
            Session["MEMBER_LOGININFO"] = null ;
            HttpCookie cookie = new HttpCookie("YINGSMMS_MYCENTER");
            cookie.Expires = DateTime.Now.AddDays(-1);
            Response.Cookies.Add(cookie);
            Response.Redirect("member_login.aspx", true);
        }
    }
}
