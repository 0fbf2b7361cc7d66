/*
 * Blocks the gift-shop navigation page for every shop whose code is not exactly "001", writing a
 * notice instead of rendering the page.
 */
#region using ......
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
#endregion

namespace PRINENOR.Modules.ObneVel.giftshop
{
    /// <summary>
    /// 导航
    /// </summary>
    public partial class nav : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (ShopCode != "001")
            {
                Response.Write("礼品自助兑换平台只能由总店（即：门店代码必须为001）进行管理！");
                // Ending the response here keeps the page markup from being sent after the notice.
                Response.End();
                return;
            }
        }

    }
}
