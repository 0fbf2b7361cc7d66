/*
 * Renders the gift settlement success page; Page_Load is empty, so only the markup and base page
 * behavior apply.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.ObneVel.MyCenter.giftshop
{
    /// <summary>
    /// 礼品结算成功页面
    /// </summary>
    public class settle_suc : MyCenter.WebBase.BasePage_Edit
    {
        protected HtmlForm Form1;
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
