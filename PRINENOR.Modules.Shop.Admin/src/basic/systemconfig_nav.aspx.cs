/*
 * Code-behind with an empty load handler, so the page adds no behaviour of its own beyond what
 * PRINENOR.FX.WebBase.BasePage_Admin supplies.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace PRINENOR.Modules.Shop.admin.basic
{
    /// <summary>
    /// systemconfig_nav 的摘要说明。
    /// </summary>
    public partial class systemconfig_nav : PRINENOR.FX.WebBase.BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }


    }
}
