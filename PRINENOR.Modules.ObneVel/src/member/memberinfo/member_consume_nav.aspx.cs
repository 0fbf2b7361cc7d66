/*
 * Code-behind for a page deriving from BasePage. Its Page_Load is empty, so this class does no
 * work of its own on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using PRINENOR.FX.Log;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    public partial class member_consume_nav : PRINENOR.Modules.ObneVel.WebBase.BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            
        }
    }
}
