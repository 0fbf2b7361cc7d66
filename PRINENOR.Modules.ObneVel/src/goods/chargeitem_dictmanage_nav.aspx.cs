/*
 * Navigation page for managing the charge item dictionary: when SoftInfo.SoftType is "1", it sends
 * the user straight to chargeitem_editlist.aspx; otherwise it renders its own markup.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.goods
{
    /// <summary>
    /// 收银项目字典管理的导航
    /// </summary>
    public partial class chargeitem_dictmanage_nav : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (SoftInfo.SoftType == "1")//超市模式下跳到收银项目字典
            {
                // Passing true ends the request, so the navigation markup is never sent in that
                // mode.
                Response.Redirect("chargeitem_editlist.aspx", true);
            }
        }
    }
}
