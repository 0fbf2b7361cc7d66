/*
 * Lets a member edit and resubmit an existing refund request. A request with refundID loads the
 * refund and then its order, and rejects missing records or orders owned by another member. It
 * then fills the items, refund type, reason and expected amount from the stored request. A request
 * with act=save runs Refund, which reloads both records by the id in the hidden field and checks
 * the posted type, reason and amount. It then overwrites those fields and the post date on the
 * loaded record and passes it to OrderRefund.Repost.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Controls;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using System.Web;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.MyCenterMobile.shop
{
    public class order_refund_repost : WebBase.BasePage_Edit
    {
        #region 构造函数

        /// <summary>
        /// Both objects serve the display path and Refund: the refund is loaded first, and its
        /// Order_ID leads to the order.
        /// </summary>
        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();
        PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund orderRefund = new PRINENOR.Modules.Shop.Core.Business.Sale.OrderRefund();

        #endregion

        #region 属性

        /// <summary>
        /// 当前记录
        /// </summary>
        public PRINENOR.Modules.Shop.Core.Models.Sale.OrderInfo orderInfo;
        /// <summary>
        /// 当前记录
        /// </summary>
        public PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundInfo orderRefundInfo;
        /// <summary>
        /// 记录的ID
        /// </summary>
        int RID = 0;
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
        /// As on the posting page, the act branch answers and returns before the refundID checks.
        /// Any act other than "save" ends in ResponseError with a null message.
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

            // A value of -1 marks an invalid refundID; the message names the parameter RID,
            // although the query key is refundID.
            RID = context.GetIntFromQueryString("refundID");
            if (RID == -1)
            {
                Response.Write("参数RID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                orderRefundInfo = orderRefund.GetEntity(RID, true, true, true);
                if (orderRefundInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                //获取对应的订单信息
                orderInfo = order.GetEntity(orderRefundInfo.Order_ID, true);
 
                // Ownership is decided through the order the refund points to, since the refund
                // itself is fetched only by id.
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该申请对应的订单信息不存在或已经删除!");
                    Response.End();
                }
                if (orderInfo.MemberID != MemberID)
                {
                    Response.Write("订单不存在!");
                    Response.End();
                }

                // Here hfKey holds the refund id, not the order id, and Refund parses it as a
                // refund id.
                hfKey.Value = RID.ToString();

                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();

                #region 加载退单信息

                try
                {
                    // ClearSelection drops any earlier choice first. If the stored Refund_Type
                    // matches no list item, the SelectedValue assignment can throw, and the empty
                    // catch leaves the list unselected so the page still renders.
                    rblRefundType.ClearSelection();
                    rblRefundType.SelectedValue = orderRefundInfo.Refund_Type;
                }
                catch
                {
                }

                // The reason was HTML-encoded when posted, so it is decoded for editing here and
                // encoded again by Refund on save.
                txtRefundReason.Text = StringHelper.HtmlDecode(orderRefundInfo.Refund_Reason);
                txtExpectRefundAmount.Text = orderRefundInfo.Expect_Refund_Amount.ToString("F2");
                #endregion
            }
        }
        #endregion

        #region 业务处理

        /// <summary>
        /// 修改重新申请退单
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>是否成功</returns>
        private bool Refund(out string errorInfo)
        {
            errorInfo = string.Empty;

            int refundID = int.Parse(Request.Form[hfKey.ClientID.Replace("_", "$")]);

            #region 获取操作源数据

            try
            {
                // The order is looked up only when a refund came back. The combined check below
                // turns a missing refund, a missing order or another member's order into the same
                // "订单不存在!" reply.
                orderRefundInfo = orderRefund.GetEntity(refundID, false);
                if (orderRefundInfo != null)
                {
                    orderInfo = order.GetEntity(orderRefundInfo.Order_ID, false);
                }
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            if (orderRefundInfo == null || orderInfo == null || orderInfo.Order_ID == 0 || orderInfo.MemberID != MemberID)
            {
                errorInfo = "订单不存在!";
                return false;
            }
            #endregion

            #region 数据赋值及校验

            string refundReason;
            //退单类型
            string refundType;
            //申退金额
            decimal expectRefundAmount = new decimal(0.0);
            try
            {
                refundReason = StringHelper.HtmlEncode(Request.Form[txtRefundReason.ClientID.Replace("_", "$")]);
                refundType = Request.Form[rblRefundType.ClientID.Replace("_", "$")];
                try
                {
                    // A missing or non-numeric amount fails here with the "01|" message, as on the
                    // posting page.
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

                // This throw is caught by the outer catch, so the member sees "数据赋值及校验失败："
                // followed by the message, without the "01|" prefix. For example, "0" or "-5"
                // fails and "0.01" passes.
                if (expectRefundAmount <= 0.0M)
                {
                    throw new Exception("申退金额必须为大于0的数字！");
                }

                // Only these four fields change. Number, status, items and all other values stay
                // as loaded and go to Repost unchanged.
                orderRefundInfo.Refund_Type = refundType;
                orderRefundInfo.Refund_Reason = refundReason;
                orderRefundInfo.Refund_Post_Date = DateTime.Now;
                orderRefundInfo.Expect_Refund_Amount = expectRefundAmount;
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

                // Repost gets the whole modified record with the member as operator; a false
                // result returns Repost's message as the error.
                bool isOk = orderRefund.Repost(orderRefundInfo, BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member.ToString("d"), MemberID, MemberName, out message);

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
