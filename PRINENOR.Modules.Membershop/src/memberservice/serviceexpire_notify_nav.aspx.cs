/*
 * Code-behind with an empty load handler, so the page adds no server-side behaviour to its markup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class serviceexpire_notify_nav : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
