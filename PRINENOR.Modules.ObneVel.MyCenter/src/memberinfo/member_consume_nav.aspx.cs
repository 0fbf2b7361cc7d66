/*
 * Page with an empty load handler, so it adds no server-side logic beyond what
 * MyCenter.WebBase.BasePage supplies.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.Core;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public partial class member_consume_nav : MyCenter.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
