/*
 * Shows one shop order to the member who placed it and serves two script calls chosen by act:
 * orderFinish and orderCancel. On a normal first load the order is found by the orderID query
 * value or, when that is absent or invalid, by orderNo. The page then checks that the order
 * belongs to the signed-in member and binds its items to rpOrderItems. The script calls read the
 * order id from the posted hfKey field and pass it to Order.Finish or Order.Close with the member
 * as operator.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using System.Linq;


using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Log;
using PRINENOR.FX.Core.Config;

using PRINENOR.Modules.Membershop.Core.Enums.GiftShop;

using PRINENOR.Modules.Shop.Core.Config;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;

// <summary>
//  页面: order_view.aspx.cs
//  功能：订单明细浏览页面构造函数。
//  说明：本页用于浏览、独立文件方式存放。
//  创建时间：2010/11/28
// </summary>
namespace PRINENOR.Modules.MyCenter.shop
{
    /// <summary>
    /// 订单明细浏览页面类
    /// </summary>
    public class order_view : BasePage_Edit
    {

        Order order = new Order();

        /// <summary>
        /// Set only on the first, non-postback load; on postbacks it stays null.
        /// </summary>
        public OrderInfo orderInfo;

        protected HtmlForm Form1;
        protected Repeater rpOrderItems;

        #region 页面事件

        private int RID;
        private string orderNo;
        /// <summary>
        /// 页面加载事件
        /// </summary>
        /// <returns></returns>
        protected void Page_Load(object sender, EventArgs e)
        {

            string act = this.Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    case "orderFinish":
                        isOk = this.OrderFinish(out errorInfo);
                        break;
                    case "orderCancel":
                        isOk = this.OrderCancel(out errorInfo);
                        break;
                }
                if (isOk)
                    this.ResponseOk();
                else
                {
                    // Both handlers set errorInfo to string.Empty first, so only an unknown act
                    // leaves it null and produces the unknown-parameter text. A handler failure
                    // with an empty message is passed to ResponseError as an empty string.
                    if (errorInfo == null)
                        errorInfo = string.Concat("未知的参数值：act=", act);
                    this.ResponseError(errorInfo);
                }
                return;
            }

            RID = this.context.GetIntFromQueryString("orderID");
            // -1 means orderID is absent or invalid, so the order number is used instead. It is
            // first passed through FiltrateSqlInjectionCharacters, and the response ends if the
            // result is empty.
            if (RID == -1)
            {
                orderNo = SecurityHelper.FiltrateSqlInjectionCharacters(this.Request.QueryString["orderNo"]);
                if (string.IsNullOrEmpty(orderNo))
                {
                    Response.Write("参数[orderId]或[orderNo]的值无效！");
                    Response.End();
                }
            }

            if (this.Page.IsPostBack == false)
            {
                if (RID != -1)
                {
                    orderInfo = order.GetEntity(RID, true);
                }
                else
                {
                    orderInfo = order.GetEntity(orderNo, true);
                }

                // The lookup by number can give null as well as an entity with Order_ID 0, and
                // both are treated as "not found".
                if (orderInfo == null || orderInfo.Order_ID == 0)
                {
                    this.Response.Write("该记录不存在或已经删除!");
                    this.Response.End();
                }

                // Orders belonging to another member are refused before any items are bound.
                if (orderInfo.MemberID != this.MemberID)
                {
                    this.Response.Write("该订单不是您提交的，不能查看!");
                    this.Response.End();
                }

                // Copying the loaded id back means RID holds the real order id even when the order
                // was found by number.
                this.RID = orderInfo.Order_ID;

                this.rpOrderItems.DataSource = orderInfo.Items;
                this.rpOrderItems.DataBind();
            }
        }


        #endregion

        #region 私有方法

        /// <summary>
        /// 订单完成。参考：订单完成。（完成的订单不能操作）
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>成功：返回true；失败：返回false</returns>
        private bool OrderFinish(out string errorInfo)
        {
            errorInfo = string.Empty;

            string keyParam = this.Request.Form["hfKey"];

            try
            {
                string result = null;

                // int.Parse throws on a missing or non-numeric hfKey, and the catch turns that
                // into an exception message. The operator type is passed as its decimal number
                // text.
                bool isOk = order.Finish(int.Parse(keyParam), ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d"), this.MemberID, this.MemberName, out result);

                if (isOk)
                    return true;
                else
                {
                    errorInfo = result;
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 取消订单。参考：订单处理-关闭订单。如果已付款则需要退回积分（现在是使用积分功能时，才会关闭订单）；如果已发货，则需要去申请退单。
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>成功：返回true；失败：返回false</returns>
        private bool OrderCancel(out string errorInfo)
        {
            errorInfo = string.Empty;

            string keyParam = this.Request.Form["hfKey"];
            string reason = this.Request.Form["reason"];

            try
            {
                PRINENOR.Modules.Shop.Core.Config.SystemConfig tmpSystemConfig = null;//系统配置
                // The shop module's own configuration is loaded on every cancel call. It is passed
                // to Close along with the base page's SystemConfig, and the posted reason can be
                // null.
                PRINENOR.Modules.Shop.Core.Config.SystemConfig.Load(out tmpSystemConfig);
                string result = null;

                bool isOk = order.Close(int.Parse(keyParam), ((int)OperatorType.Member).ToString("d"), this.MemberID, this.MemberName, reason,
                    base.SystemConfig, tmpSystemConfig, out result);

                if (isOk)
                    return true;
                else
                {
                    errorInfo = result;
                    return false;
                }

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
