/*
 * Code-behind for a page built on WebBase.BasePage whose Page_Load is empty, so the page adds no
 * server-side logic of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class systemconfig_nav : WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
