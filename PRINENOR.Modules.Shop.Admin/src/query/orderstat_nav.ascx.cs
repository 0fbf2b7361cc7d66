/*
 * Code-behind for the navigation user control placed on the order count pages; its Page_Load does
 * nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
namespace PRINENOR.Modules.Shop.admin.query
{
    public partial class orderstat_nav : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
