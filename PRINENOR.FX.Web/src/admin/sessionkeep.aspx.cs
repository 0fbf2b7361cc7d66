/*
 * Has an empty load handler, so requesting it only runs the standard page lifecycle and renders
 * the page's declared markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace PRINENOR.FX.Web.admin
{
    public class sessionkeep : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
