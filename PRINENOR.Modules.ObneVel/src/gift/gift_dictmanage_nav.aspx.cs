/*
 * Guards the gift dictionary navigation page by sending it straight to the gift list when SoftType
 * is "1".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.FX.Log;
using PRINENOR.Modules.ObneVel.WebBase;
using static PRINENOR.FX.Core.SystemInfo;

namespace PRINENOR.Modules.ObneVel.gift
{
    /// <summary>
    /// 礼品字典管理导航
    /// </summary>
    public partial class gift_dictmanage_nav : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (SoftInfo.SoftType == "1")//超市模式下跳到礼品字典
            {
                // Passing true ends the response, so the navigation page is never rendered in that
                // mode.
                Response.Redirect("gift_editlist.aspx", true);
            }
        }
    }
}
