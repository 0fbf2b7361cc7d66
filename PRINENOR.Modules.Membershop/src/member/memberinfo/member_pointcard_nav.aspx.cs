/*
 * Code-behind for the point-card navigation page; it declares only the form field and an empty
 * Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.member.memberinfo
{
    public class member_pointcard_nav : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
