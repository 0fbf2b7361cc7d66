/*
 * A page class that only declares its form and has an empty Page_Load, so any output comes from
 * its markup and the BasePage base class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.leaderquery
{
    public class walletcharge_analysis_nav : BasePage
    {
        protected HtmlForm Form1;

        private void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
