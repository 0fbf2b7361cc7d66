/*
 * Navigation page with no logic of its own except one check: when SoftInfo.SoftType equals "1",
 * every load is redirected to gift_editlist.aspx. Otherwise its markup renders unchanged.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;

using static PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.Membershop.gift
{
    public class gift_dictmanage_nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        #region 控件声明
        protected HtmlForm Form1;
        #endregion

        #region Form_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            //防止直接打开到这页面上来了
            if (SoftInfo.SoftType == "1")
            {
                // Passing true ends the current response, so nothing after the redirect runs.
                Response.Redirect("gift_editlist.aspx", true);
            }
        }
        #endregion

    }
}
