/*
 * Hands a placed order to its online payment interface. On the first request it loads the order by
 * number. It stops with a message unless the order exists, belongs to the current member, uses
 * online payment and is not yet paid. It then looks up the order's payment interface and redirects
 * to its pay URL with the order type, number and amount.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Shop.Templates.standard
{
    /// <summary>
    /// 订单生成成功-转发到在线支付接口
    /// </summary>
    public class order_pay_trans : PRINENOR.Modules.Shop.Templates.standard.ClassLibrary.BasePage_Member
    {
        Order order = new Order();
        public OrderInfo orderInfo;
        private string orderNo;

        #region page event
        protected void Page_Load(object sender, EventArgs e)
        {
            orderNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["orderNo"]);
            if (string.IsNullOrEmpty(orderNo))
            {
                Response.Write("参数[orderNo]的值无效！");
                // Response.End aborts the request, so each failed check can be followed directly
                // by code that assumes the check passed, such as reading orderInfo fields.
                Response.End();
            }
            if (!Page.IsPostBack)
            {               
                orderInfo = order.GetEntity(orderNo, false);
                if (orderInfo == null || orderInfo.Order_ID == 0)
                {
                    Response.Write("该订单不存在！");
                    Response.End();
                }

                if (orderInfo.MemberID != this.MemberID)
                {
                    Response.Write("该订单不是您提交的!");
                    Response.End();
                }

                //支付类型为在线支付
                if (orderInfo.OrderTransaction_Type != "1")
                {
                    Response.Write("该订单的支付方式不是在线支付！");
                    Response.End();
                }

                //订单还未支付
                if (orderInfo.Is_Payed == "1")
                {
                    Response.Write("该订单已支付过，无须重复支付！[<a href='/mycenter/shop/order_view.aspx?orderID=" + orderInfo.Order_ID.ToString() + "'>点此查看订单详情]</a>");
                    Response.End();
                }

                // Format "d" writes the enum's numeric value, not its name.
                string payonlineOrderType = PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d");          //订单类型：商城订单（商品）
                string bizno = orderInfo.Order_No;          //订单号
                PaymentInterface paymentI = new PaymentInterface();
                PaymentInterfaceInfo paymentInterfaceI = paymentI.GetEntity(orderInfo.Payment_Interface_ID);
                if (paymentInterfaceI != null && !string.IsNullOrEmpty(paymentInterfaceI.Interface_ID))
                {
                    // The amount is sent with two decimals, so 128.5 becomes 128.50; redirecting
                    // with true ends the response.
                    Response.Redirect(paymentInterfaceI.Interface_OrderPay_URL + "?ordertype=" + payonlineOrderType + "&bizno=" + bizno + "&total_fee=" + orderInfo.Order_Charges.ToString("F2"), true);
                    return;
                }
                else
                {
                    // Reached when no interface record is found or its Interface_ID is empty.
                    Response.Write("无效的支付接口：" + orderInfo.Payment_Interface_ID);
                    Response.End();
                }
            }
        }
        #endregion
    }
}
