/*
 * Shows one refund application and carries out its workflow actions. A request with "act" is
 * dispatched to Approve, Refuse, TakeProducts, RefundPost or RefundPostToInterface. Each of these
 * passes the current employee and shop to OrderRefund and reports through ResponseOk or
 * ResponseError, and the request returns before any page setup. Otherwise the refund is looked up
 * by rid, or by refundNo when rid is -1, and its order is loaded. The refund-path choices are
 * narrowed according to how the order was paid, and the order items, operation logs and images are
 * bound. hfKey carries the refund RID back to Approve, Refuse and TakeProducts.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents;
using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums.BasicData;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;

namespace PRINENOR.Modules.MembershopMobile.shop
{
    public partial class orderrefund_view : BasePage_Edit
    {
        private OrderRefund orderRefund = new OrderRefund();
        private Order order = new Order();

        public OrderRefundInfo orderRefundInfo;
        public OrderInfo orderInfo;
        /// <summary>
        /// A value of -1 means no usable rid was given; refundNo must then be supplied.
        /// </summary>
        private int RID;
        private string refundNo;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region Post Processing 

            string act = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(act))
            {
                bool ok = false;
                string errorInfo = null;
                switch (act)
                {
                    case "approve":
                        ok = this.Approve(out errorInfo);
                        break;
                    case "refuse":
                        ok = this.Refuse(out errorInfo);
                        break;
                    case "takeProducts":
                        ok = this.TakeProducts(out errorInfo);
                        break;
                    case "refundPost":
                        ok = this.RefundPost(out errorInfo);
                        break;
                    case "refundPostSuccess":
                        ok = this.RefundPostToInterface(out errorInfo);
                        break;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (ok)
                    ResponseOk();
                else
                {
                    ResponseError(errorInfo);
                }
                // Returning here keeps an action reply from running the page's loading code.
                return;
            }

            #endregion

            RID = context.GetIntFromQueryString("rid");
            if (RID == -1)
            {
                refundNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["refundNo"]);
                if (String.IsNullOrEmpty(refundNo))
                {
                    Response.Write("参数[rid]或[refundNo]的值无效！");
                    Response.End();
                }
            }


            if (!Page.IsPostBack)
            {
                if (RID != -1)
                    orderRefundInfo = orderRefund.GetEntity(RID, true, true, true);
                else
                    orderRefundInfo = orderRefund.GetEntity(refundNo, true, true, true);
                // A missing entity and an entity with RID 0 are both treated as not found.
                if (orderRefundInfo == null || orderRefundInfo.RID == 0)
                {
                    Response.Write("退单申请不存在或已经删除!");
                    Response.End();
                }
                orderInfo = order.GetEntity(orderRefundInfo.Order_ID, true);
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该申请对应的订单信息不存在或已经删除!");
                    Response.End();
                }

                // The list item at index 1 is removed, leaving refund path "1". Type "2" orders
                // always lose it. Type "1" orders lose it only when they have no
                // Payment_Interface_ID. Any other type keeps every option.
                if (orderInfo.OrderTransaction_Type == "2")
                {
                    // 如果是积分取货订单的退单，则不允许退款到第三方账户。
                    rblRefundPath.SelectedValue = "1";
                    rblRefundPath.Items.RemoveAt(1);
                }
                else if (orderInfo.OrderTransaction_Type == "1")
                {
                    // 如果原订单未使用支付平台的支付接口，也不允许退款到第三方账户。
                    if (String.IsNullOrEmpty(orderInfo.Payment_Interface_ID))
                    {
                        rblRefundPath.Items.RemoveAt(1);
                        rblRefundPath.SelectedValue = "1";
                    }
                    else
                    {
                        // An order paid through a payment interface defaults to path "2".
                        rblRefundPath.SelectedValue = "2";
                    }
                }

                hfKey.Value = orderRefundInfo.RID.ToString();
                // Exposes the original order's pay type and the wallet pay type (the enum's
                // numeric string, via "d") so the page can compare the two.
                hfSrcOrderPayTypeCode.Value = orderInfo.PayType_Code;

                // 账户余额支付方式
                hfPayTypeCode_Account.Value = PayType.Wallet.ToString("d");

                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();

                rpOprLogs.DataSource = orderRefundInfo.OprLogs;
                rpOprLogs.DataBind();

                rpOrderRefundImages.DataSource = orderRefundInfo.Images;
                rpOrderRefundImages.DataBind();
            }
        }

        /// <summary>
        /// 批准退货退款的申请
        /// </summary>
        private bool Approve(out string errorInfo)
        {
            errorInfo = String.Empty;
            // The refund id comes from the posted hfKey. refundType is read with Request[], which
            // also searches the query string and cookies.
            int refundID = Int32.Parse(Request.Form["hfKey"]);
            string refundType = Request["refundType"];

            try
            {
                string ret = null;
                // The operator type is passed as the enum's numeric string.
                bool ok = orderRefund.Approve(refundID, refundType, OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName,
                                            base.ShopCode, base.ShopName, base.SystemConfig, out ret);
                if (ok)
                    return true;

                // On failure, the business layer's message in ret is returned as the error.
                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 拒绝退货退款的申请
        /// </summary>
        private bool Refuse(out string errorInfo)
        {
            errorInfo = String.Empty;
            int refundID = Int32.Parse(Request.Form["hfKey"]);
            // The posted reason is recorded as the refusal remark.
            string remark = Request.Form["reason"];
            try
            {
                string ret = null;
                bool ok = orderRefund.Refuse(refundID, OperatorType.Operator.ToString("d"), base.EmployeeID, base.EmployeeName, remark, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;

            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 确认收货
        /// 说明：通常用往返物流方式的退单申请
        /// </summary>
        private bool TakeProducts(out string errorInfo)
        {
            errorInfo = String.Empty;
            int refundID = Int32.Parse(Request.Form["hfKey"]);

            try
            {
                string ret = null;
                bool ok = orderRefund.TakeProducts(refundID, base.EmployeeID, base.EmployeeName,
                                            base.ShopCode, base.ShopName, base.SystemConfig, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 退款
        /// </summary>
        private bool RefundPost(out string errorInfo)
        {
            errorInfo = String.Empty;
            string refundRemark = Request.Form["refundRemark"];
            string refundPath = Request.Form["refundPath"];
            // Only paths "1", "2" and "9" are accepted. Anything else, including a missing value,
            // is rejected before the refund id is parsed.
            if (refundPath != "1"
                && refundPath != "2"
                && refundPath != "9")
            {
                errorInfo = "未知的退款途径：" + refundPath;
                return false;
            }

            // Unlike Approve, Refuse and TakeProducts, this takes the id from the "refundID" form
            // field rather than hfKey.
            int refundID = Int32.Parse(Request.Form["refundID"]);
            try
            {
                string ret = null;
                bool ok = orderRefund.RefundPost(refundID, refundPath, refundRemark,
                                        base.EmployeeID, base.EmployeeName, base.ShopCode, base.ShopName, base.SystemConfig, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 到支付平台执行退货前的原支付单退款操作
        /// </summary>
        private bool RefundPostToInterface(out string errorInfo)
        {
            errorInfo = String.Empty;

            int refundID = Int32.Parse(Request.Form["refundID"]);
            // Only an exact "1" counts as a first-time refund post; any other value, including a
            // missing one, is false.
            bool isFirstTimeToPostRefund = Request.Form["isFirstTimeToPostRefund"] == "1" ? true : false;
            try
            {
                string ret = null;
                bool ok = orderRefund.RefundPostToInterface(refundID, base.EmployeeID, base.EmployeeName,
                                                        base.ShopCode, base.ShopName, isFirstTimeToPostRefund, out ret);
                if (ok)
                    return true;

                errorInfo = ret;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
