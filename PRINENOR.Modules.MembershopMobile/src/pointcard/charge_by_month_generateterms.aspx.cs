/*
 * A mobile page whose empty load handler adds nothing beyond what the mobile BasePage does.
 */
using System;
using PRINENOR.Modules.MembershopMobile.WebBase;
namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_month_generateterms : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
