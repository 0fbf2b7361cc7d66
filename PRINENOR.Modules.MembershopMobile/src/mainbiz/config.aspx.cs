/*
 * Admin page code-behind whose load handler does nothing, so the page only shows its markup plus
 * whatever the BasePage_Admin base adds.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


namespace PRINENOR.Modules.MembershopMobile.mainbiz
{
    public class config : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        private void Page_Load(object sender, EventArgs e)
        {
           
        }
    }

}
