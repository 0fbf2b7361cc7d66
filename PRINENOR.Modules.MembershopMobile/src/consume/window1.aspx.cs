/*
 * Admin page whose Page_Load is empty, so its behaviour comes entirely from the markup and the
 * base class.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public partial class window1 : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
