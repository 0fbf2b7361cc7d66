/*
 * Logs a member out by clearing the MemberInfo session entry, then redirects to login.aspx and
 * ends the response, so no page content renders.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.ObneVel.MyCenter
{
    public class logout : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            Session["MemberInfo"] = null;
            Response.Redirect("login.aspx", true);
        }
    }
}
