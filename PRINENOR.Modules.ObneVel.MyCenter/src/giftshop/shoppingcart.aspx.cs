/*
 * Gift-shop cart page whose code-behind adds no server logic; all behaviour comes from
 * BasePage_Edit and the markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    public partial class shoppingcart : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }

}
