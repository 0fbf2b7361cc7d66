/*
 * Code-behind for a page whose load handler does nothing; it only declares the Form1 form control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel
{
    public class welcome_v2 : BasePage
    {
        protected HtmlForm Form1;

        private void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
