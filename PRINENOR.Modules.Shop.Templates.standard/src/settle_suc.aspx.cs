/*
 * Shows a member's order result page and, for unpaid orders with transaction type "1", a payment
 * panel whose button sends the member on to order_pay_trans.aspx. Page_Load reads orderID from the
 * query string on every request, including postbacks, so the click handler that runs after it can
 * use the field. The order itself is loaded again in each handler because the orderInfo field is
 * not kept between requests.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class settle_suc : BasePage_Member
    {
        protected OrderInfo orderInfo = null;

        int orderID;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.orderID = context.GetIntFromQueryString("orderID");

            // The code treats -1 as an absent or unusable orderID, and Response.End stops the
            // request here, so no later step runs with it.
            if (this.orderID == -1)
            {
                Response.Write("参数[orderID]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                this.orderInfo = new Order().GetEntity(this.orderID, false);

                if (this.orderInfo == null || this.orderInfo.Order_ID == 0)
                {
                    Response.Write("该订单不存在！");
                    Response.End();
                }

                // Only the member who placed the order gets past this point.
                if (this.orderInfo.MemberID != this.MemberID)
                {
                    Response.Write("该订单不是您提交的!");
                    Response.End();
                }

                this.pnlPay.Visible = false;

                // Both must hold: type "1" with Is_Payed "0" shows the panel, while type "1" with
                // Is_Payed "1" keeps it hidden.
                if (this.orderInfo.OrderTransaction_Type == "1" && this.orderInfo.Is_Payed != "1")
                {
                    this.pnlPay.Visible = true;
                }
            }
        }

        protected void btnPay_Click(object sender, EventArgs e)
        {
            // The checks run again at click time because the order may have been paid after the
            // page was rendered.
            this.orderInfo = new Order().GetEntity(this.orderID, false);

            if (this.orderInfo == null || this.orderInfo.Order_ID == 0)
            {
                Response.Write("该订单不存在！");
                Response.End();
            }

            if (this.orderInfo.MemberID != this.MemberID)
            {
                Response.Write("该订单不是您提交的!");
                Response.End();
            }

            if (this.orderInfo.Is_Payed == "1")
            {
                Response.Write("该订单已支付过，无须重复支付！[<a href='/mycenter/shop/order_view.aspx?orderID=" + this.orderID.ToString() + "'>点此查看订单详情]</a>");
                Response.End();
            }

            // Passing true ends the current response once the redirect is issued.
            Response.Redirect("order_pay_trans.aspx?orderNo=" + this.orderInfo.Order_No, true);
        }
    }
}
