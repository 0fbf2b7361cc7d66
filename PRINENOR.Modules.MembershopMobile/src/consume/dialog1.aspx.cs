/*
 * Declares the form and the txtRemark text box for a dialog page. Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.MembershopMobile.WebBase;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class dialog1 : BasePage_Admin
    {
        protected HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtRemark;
        
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
