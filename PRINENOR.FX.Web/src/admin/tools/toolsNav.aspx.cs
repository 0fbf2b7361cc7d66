/*
 * Code-behind for the tools navigation page; Page_Load is empty, so it adds no logic beyond
 * BasePage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;

namespace PRINENOR.FX.Web.admin.tools
{
    public partial class tools_nav : BasePage
    {
        private void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
