/*
 * Serves a member's gift-shop order page in two modes. When the act query value is present, the
 * request is handled as an action: confirm receipt or cancel. Each action reads the order id from
 * the posted hfKey field, and the result goes back through ResponseOk or ResponseError. Otherwise
 * the page reads orderID and loads the order with its items. It stops if the order is missing or
 * belongs to another member, then stores the id in hfKey for later actions and binds the items.
 */
using System;

using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business.GiftShop;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class order_view : BasePage_Edit
    {
        public OrderInfo orderInfo;

        private int RID;

        private Order order = new Order();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //异步操作
            string strActionType = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(strActionType))
            {
                bool result = false;
                string errorInfo = null;

                switch (strActionType)
                {
                    case "orderTake"://确认收货
                        {
                            result = OrderTake(out errorInfo);
                            break;
                        }
                    case "orderCancel"://取消订单
                        {
                            result = OrderCancel(out errorInfo);
                            break;
                        }
                    // An unknown act leaves result false, so the error reply names the value that
                    // was received.
                    default:
                        {
                            errorInfo = "未知的参数值：act=" + strActionType;
                            break;
                        }
                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                // Returning here keeps an action request from also running the page-display path
                // below.
                return;
            }

            //获取request传递过的id
            RID = context.GetIntFromQueryString("orderID");
            // -1 is the value treated as an invalid orderID from GetIntFromQueryString.
            if (RID == -1)
            {
                Response.Write("参数orderID的值无效！");
                Response.End();
            }

            //当页面不是回传时
            if (!Page.IsPostBack)
            {
                this.orderInfo = this.order.GetEntity(RID, true);

                if (orderInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Compares the order's owner with the base page's MemberID, so one member cannot
                // view another member's order.
                if (orderInfo.MemberID != MemberID)
                {
                    Response.Write("该订单不是您提交的，不能查看!");
                    Response.End();
                }

                // The id travels back in this hidden field, where OrderTake and OrderCancel read
                // it from the posted form.
                hfKey.Value = RID.ToString();

                rpOrderItems.DataSource = this.orderInfo.Items;
                rpOrderItems.DataBind();
            }
        }

        private bool OrderTake(out string errorInfo)
        {
            errorInfo = string.Empty;

            string id = Request.Form["hfKey"];

            try
            {
                string strMsg = null;

                // A missing or non-numeric hfKey makes int.Parse throw, and the catch below turns
                // that into an error message.
                bool result = this.order.TakeByMember(int.Parse(id), MemberID, MemberName, out strMsg);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = strMsg;
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }

        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;

            string id = Request.Form["hfKey"];

            string reason = Request.Form["reason"];

            try
            {
                string strMsg = null;

                // Passes the operator type as its numeric string (format "d") and the free-text
                // reason from the posted form.
                bool result = this.order.Cancel(int.Parse(id), SystemConfig, OperatorType.Member.ToString("d"), MemberID, MemberName, reason,
                    out strMsg);
                
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = strMsg;
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }
    }
}
