/*
 * Admin entry point that only routes: a request that Passport authenticates goes to entry.aspx,
 * and any other request goes to login.aspx. The uid, name and type values it fills are never read.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using static PRINENOR.FX.Core.Config.SystemConfig;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using System.Data.SqlClient;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Web.admin
{
	public class _default : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
			string uid = null;
			string name = null;
			string type = null;

			// Redirect with true ends the request, so only one of the two redirects ever runs.
			if (!Dalrora.UPMS.API.Passport.Authenticate(ref uid,ref name,ref type))
            {
                Response.Redirect("login.aspx", true);
                return;
            }
			Response.Redirect("entry.aspx", true);
		}
    }
}
