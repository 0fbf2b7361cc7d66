/*
 * Handles a member's request to refund one of their own orders. A plain request with orderID loads
 * the order and rejects it if it is missing or belongs to another member. It then fills the item
 * list and the expected amount, and sends the member to the refund view page if a refund was
 * already posted. A request with act=save skips all of that and runs Refund instead. Refund
 * reloads the order from the id kept in the hidden field, checks the posted values, builds an
 * OrderRefundInfo with one item per order item and passes it to OrderRefund.Create, and the result
 * goes back through ResponseOk or ResponseError.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Controls;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using System.Web;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.MyCenterMobile.shop
{
    public class order_refund_post : WebBase.BasePage_Edit
    {
        #region 构造函数

        /// <summary>
        /// Shared by the display path in Page_Load and by Refund; both load the order through
        /// GetEntity(id, true).
        /// </summary>
        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        #endregion

        #region 属性

        /// <summary>
        /// 当前记录
        /// </summary>
        public PRINENOR.Modules.Shop.Core.Models.Sale.OrderInfo orderInfo;

        /// <summary>
        /// 记录的ID
        /// </summary>
        int orderID = 0;
        #endregion

        #region 页面元素

        protected HtmlForm Form1;
        protected Repeater rpOrderItems;
        protected RadioButtonList rblRefundType;
        protected PRINENOR.Controls.TextBox txtRefundReason;
        protected PRINENOR.Controls.TextBox txtExpectRefundAmount;
        protected HiddenField hfKey;
        #endregion

        #region 事件处理
        /// <summary>
        /// The act branch runs first and returns, so save requests get only the ResponseOk or
        /// ResponseError reply and never reach the orderID checks and page filling below. An act
        /// other than "save" leaves isSucceed false and errorInfo null, and ResponseError receives
        /// that null.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                //注意：此时不启用最外层try-catch，因为根据实际情况函数各自进行自己的异常处理
                bool isSucceed = false;
                string errorInfo = null;

                switch (actName)
                {
                    case "save":
                        isSucceed = Refund(out errorInfo);
                        break;
                }

                #region 执行结果

                if (isSucceed)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(actName))
                    {
                        errorInfo = "未知的参数值：act=" + actName;
                    }
                    this.ResponseError(errorInfo);
                }

                #endregion

                //不合法的调用请求
                return;
            }

            // A value of -1 is treated as an invalid orderID, and Response.End stops the response
            // so nothing below runs.
            orderID = context.GetIntFromQueryString("orderID");
            if (orderID == -1)
            {//订单不存在
                Response.Write("参数orderID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                orderInfo = order.GetEntity(orderID, true);

                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Compares the order's MemberID with the signed-in member from the base page, so
                // changing orderID in the address cannot open another member's order.
                if (orderInfo.MemberID != MemberID)
                {
                    Response.Write("订单不存在!");
                    Response.End();
                }

                // The order id goes into hfKey so that Refund can read it back from the posted
                // form instead of the query string.
                hfKey.Value = orderID.ToString();

                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();

                // The expected amount defaults to the order's product cost with two decimals. For
                // example, 35.5 becomes "35.50", and the member may edit it before posting.
                txtExpectRefundAmount.Text = orderInfo.Product_Costs.ToString("F2");

                // Response.Redirect with true ends the response, so an order whose refund was
                // already posted is never shown here; it opens the view page by refundNo instead.
                if (orderInfo.Is_Refund_Post == "1")
                {//已经申请退单则转向退单查看页

                    Response.Redirect("orderrefund_view.aspx?refundNo=" + orderInfo.Refund_No, true);
                }
            }
        }
        #endregion

        #region 业务处理

        /// <summary>
        /// 申请退单
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>是否成功</returns>
        private bool Refund(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The posted key is built by turning the underscores of ClientID into dollar signs. A
            // missing or non-numeric value makes int.Parse throw before any of the try blocks
            // below.
            int orderID = int.Parse(Request.Form[hfKey.ClientID.Replace("_", "$")]);

            #region 获取操作源数据

            try
            {
                // The order is read from storage again rather than taken from the page. The null,
                // zero-id and MemberID checks that follow apply the display path's rules to the
                // posting request.
                orderInfo = order.GetEntity(orderID, true);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            if (orderInfo == null || orderInfo.Order_ID == 0 || orderInfo.MemberID != MemberID)
            {
                errorInfo = "订单不存在!";
                return false;
            }
            #endregion

            #region 数据赋值及校验

            OrderRefundInfo refundInfo = new OrderRefundInfo();

            OrderRefund orderRefund = new OrderRefund();

            string refundReason;
            //退单类型
            string refundType;
            //申退金额
            decimal expectRefundAmount = new decimal(0.0);

            OrderRefundItemInfo refundItem;
            try
            {

                // The reason is HTML-encoded before it is checked and stored; the repost page
                // decodes it again when it fills its text box.
                refundReason = StringHelper.HtmlEncode(Request.Form[txtRefundReason.ClientID.Replace("_", "$")]);
                refundType = Request.Form[rblRefundType.ClientID.Replace("_", "$")];
                try
                {
                    // A missing, empty or non-numeric amount makes decimal.Parse throw and returns
                    // the "01|" message. Validation messages carry that prefix, while load and
                    // create failures do not.
                    expectRefundAmount = decimal.Parse(Request.Form[txtExpectRefundAmount.ClientID.Replace("_", "$")]);
                }
                catch
                {
                    errorInfo = "01|申退金额无效!";
                    return false;
                }

                if (string.IsNullOrEmpty(refundType))
                {
                    errorInfo = "01|请选择退单类型!";
                    return false;
                }

                if (string.IsNullOrEmpty(refundReason))
                {
                    errorInfo = "01|退单原因不能为空!";
                    return false;
                }

                // The refund number is the order number with "R" in front, so order "A1001" gives
                // "RA1001". The fixed status "100", quantity "1", empty express fields,
                // DateHelper.NULL_DATE dates and zero actual amount form the record's starting
                // state.
                refundInfo.Refund_No = "R" + orderInfo.Order_No;
                refundInfo.Order_ID = orderInfo.Order_ID;
                refundInfo.Order_No = orderInfo.Order_No;
                refundInfo.Refund_Type = refundType;
                refundInfo.Refund_Quantity = "1";
                refundInfo.Refund_Reason = refundReason;
                refundInfo.Refund_Status = "100";
                refundInfo.Refund_Post_Date = DateTime.Now;
                refundInfo.Expect_Refund_Amount = expectRefundAmount;
                refundInfo.Express_Company_Name = string.Empty;
                refundInfo.Express_TrackingNo = string.Empty;
                refundInfo.Express_Company_Code = string.Empty;
                refundInfo.Is_Shipped = "0";
                refundInfo.Shipped_Date = DateHelper.NULL_DATE;
                refundInfo.Refund_Finish_Date = DateHelper.NULL_DATE;
                refundInfo.Actual_Refund_Amount = new decimal(0.0);

                refundItem = null;

                // Every order item is copied, so the request always covers the whole order.
                foreach (OrderItemInfo orderItem in orderInfo.Items)
                {
                    refundItem = new OrderRefundItemInfo();
                    refundItem.SKU_ID = orderItem.SKU_ID;
                    refundItem.SKU = orderItem.SKU;
                    refundItem.SKU_Content = orderItem.SKU_Content;
                    refundItem.Product_Category = orderItem.Product_Category;
                    refundItem.Product_ID = orderItem.Product_ID;
                    refundItem.Product_Code = orderItem.Product_Code;
                    refundItem.Product_Name = orderItem.Product_Name;
                    refundItem.Unit = orderItem.Unit;
                    refundItem.Price = orderItem.Price;
                    refundItem.Quantity = orderItem.Quantity;
                    refundItem.Product_Image = orderItem.Product_Image;

                    refundInfo.Items.Add(refundItem);
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 执行操作

            try
            {
                string message = null;

                // The operator type is passed as the enum's numeric value in text form through
                // ToString("d"). When Create returns false, its message becomes the error sent
                // back.
                bool isOk = orderRefund.Create(refundInfo, BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member.ToString("d"), MemberID, MemberName, out message);

                if (isOk)
                {
                    return true;
                }

                errorInfo = message;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
