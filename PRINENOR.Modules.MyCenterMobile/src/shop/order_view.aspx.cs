/*
 * Shows one of the member's shop orders and handles two ajax actions on it: confirming receipt and
 * cancelling. A page request looks the order up by the numeric orderID query value, or by orderNo
 * when that lookup yields -1. It stops with a message if the order is missing or belongs to
 * another member. It then binds the order's items and puts the order ID in the hidden field hfKey.
 * The ajax actions read that ID back from the posted hfKey, call Finish or Close on the shared
 * Order object and answer with ResponseOk or ResponseError.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Controls;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using System.Web;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core.Business.Sale;

namespace PRINENOR.Modules.MyCenterMobile.shop
{
    public class order_view : WebBase.BasePage_Edit
    {
        #region 构造函数

        /// <summary>
        /// This one business object serves both the page load and the ajax actions of a request.
        /// </summary>
        PRINENOR.Modules.Shop.Core.Business.Sale.Order order = new PRINENOR.Modules.Shop.Core.Business.Sale.Order();

        #endregion

        #region 属性

        /// <summary>
        /// 当前记录
        /// </summary>
        public OrderInfo orderInfo;

        /// <summary>
        /// 记录的ID
        /// </summary>
        int RID = 0;

        /// <summary>
        /// 订单编号
        /// </summary>
        string orderNo = null;
        #endregion

        #region 页面元素
        protected HtmlForm Form1;
        protected Repeater rpOrderItems;
        protected HiddenField hfKey;
        protected DropDownList ddlReason;
        #endregion

        #region 事件处理

        /// <summary>
        /// 加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                //注意：此时不启用最外层try-catch，因为根据实际情况函数各自进行自己的异常处理
                bool isSucceed = false;
                string errorInfo = null;

                // An unrecognised act leaves isSucceed false and errorInfo null, so ResponseError
                // receives null.
                switch (actName)
                {
                    case "orderFinish":
                        isSucceed = OrderFinish(out errorInfo);
                        break;
                    case "orderCancel":
                        isSucceed = OrderCancel(out errorInfo);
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

            // This code treats -1 as no usable orderID. In that case the orderNo value is passed
            // through FiltrateSqlInjectionCharacters before it is used.
            RID = context.GetIntFromQueryString("orderID");
            if (RID == -1)
            {
                orderNo = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["orderNo"]);
                if (string.IsNullOrEmpty(orderNo))
                {
                    Response.Write("参数[orderId]或[orderNo]的值无效！");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                #region 获取记录信息

                if (RID != -1)
                {
                    orderInfo = order.GetEntity(RID, true);
                }
                else
                {
                    orderInfo = order.GetEntity(orderNo, true);
                }
                // A missing order is recognised by an Order_ID of 0.
                if (orderInfo.Order_ID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Only the member who placed the order may view it.
                if (orderInfo.MemberID != MemberID)
                {
                    Response.Write("该订单不是您提交的，不能查看!");
                    Response.End();
                }

                // Stores the resolved ID. This matters when the order was found by orderNo and RID
                // was still -1.
                RID = orderInfo.Order_ID;

                // hfKey carries the order ID into later ajax posts, which read it back from
                // Request.Form.
                hfKey.Value = orderInfo.Order_ID.ToString();

                rpOrderItems.DataSource = orderInfo.Items;
                rpOrderItems.DataBind();

                #endregion
            }
        }
        #endregion

        #region 订单处理

        /// <summary>
        /// 订单确认收货
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>是否成功</returns>
        private bool OrderFinish(out string errorInfo)
        {
            errorInfo = string.Empty;

            string orderID = Request.Form["hfKey"];

            try
            {
                string message = null;

                // The ID is parsed from the posted hfKey; a missing or non-numeric value throws,
                // and the catch below reports it. The operator type is passed as the decimal text
                // of the Member enum value.
                bool isOk = order.Finish(int.Parse(orderID), BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member.ToString("d"), MemberID, MemberName, out message);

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
        }

        /// <summary>
        /// 订单取消
        /// </summary>
        /// <param name="errorInfo">出错信息</param>
        /// <returns>是否成功</returns>
        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;

            string orderID = Request.Form["hfKey"];
            string reason = Request.Form["reason"];

            try
            {
                // Close takes both the SystemConfig this page already uses and the shop module's
                // own config, which is loaded here on each cancel.
                PRINENOR.Modules.Shop.Core.Config.SystemConfig shop_systemConfig = null;
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out shop_systemConfig);

                string message = null;

                // The posted reason text is passed to Close as it was received.
                bool isOk = order.Close(int.Parse(orderID), Membershop.Core.Enums.GiftShop.OperatorType.Member.ToString("d"), MemberID, MemberName, reason, SystemConfig, shop_systemConfig, out message);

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
        }
        #endregion
    }
}
