/*
 * Declares a page holding one form control with an empty load handler, so its server code adds
 * nothing beyond BasePage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.MyCenter.WebBase;

namespace PRINENOR.Modules.ObneVel.mycenter.memberinfo
{
    public class member_pointcard_nav : BasePage
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {

        }
    }
}
