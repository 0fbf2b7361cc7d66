/*
 * Page class with an empty Page_Load, adding nothing to inherited BasePage behaviour.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public class pointcard_generateterms : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
