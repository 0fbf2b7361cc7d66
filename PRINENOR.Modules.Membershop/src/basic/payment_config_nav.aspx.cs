/*
 * Code-behind with an empty load handler, so the page renders its markup with nothing set from
 * code in this class.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payment_config_nav : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
