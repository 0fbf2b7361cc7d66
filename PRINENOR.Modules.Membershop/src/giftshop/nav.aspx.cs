/*
 * Ends the response with a message for any shop whose ShopCode is not "001", so the navigation
 * page is served only to that shop.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.giftshop
{
    public class nav : PRINENOR.Modules.Membershop.WebBase.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.ShopCode!="001")
            {
                Response.Write("礼品自助兑换平台只能由总店（即：门店编码必须为001）进行管理！");
                Response.End();
            }
        }
    }
}
