/*
 * Sends the navigation page straight to the strategy edit list when the installed software type is
 * "1"; otherwise the page renders normally.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_manage_nav : WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftType == "1")
            {
                // Passing true ends the response at once, so none of this page's own output is
                // sent.
                this.Response.Redirect("salestrategy_editlist.aspx", true);
            }
        }
    }
}
