/*
 * Shows a WeChat native QR-code payment page for a temporary pay order, and answers status polls
 * for that order. Without an act parameter, Page_Load loads the temp order named by out_trade_no.
 * It stops with an error page through ShowErrorInfo if the order is missing or already paid.
 * Otherwise it asks NativePay for a pay URL and shows it as a QR image. With act=queryOrder,
 * QueryOrder looks the order up through OrderQuery and the reply is short text instead of the
 * page. Both paths build their payment context from a fresh Config.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities;
using Weixin.Pay.SDK;
using Weixin.Pay.SDK.Biz;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.SDK;


namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    using Payonline = PRINENOR.Modules.Payonline.Core.Business.Payonline;
    using Enums = PRINENOR.Modules.Payonline.Core.Enums;

    /// <summary>
    /// 功能概述：微信native扫码支付方式页面；
    ///           用于向支付网关页面提交支付请求；
    /// </summary>
    public partial class order_pay_native : MyCenter.WebBase.BasePage
    {
        protected HtmlHead Head1;
        protected HtmlForm Form1;

        protected Label lblTotalFee;//原订单支付金额
        protected Image imgQRCode;

        /// <summary>
        /// 临时支付订单号
        /// </summary>
        protected HiddenField hfOutTradeNo;
        /// <summary>
        /// 业务类型（1:充值 2：购物）
        /// </summary>
        protected HiddenField hfOrderType;
        protected void Page_Load(object sender, EventArgs e)
        {
            //Action
            var action = Request.QueryString["act"];
            // Any act value turns the request into a text reply; an unknown value falls through
            // the switch and returns before any order is loaded.
            if (!string.IsNullOrEmpty(action))
            {
                bool result = false;
                string weixin_trade_no = string.Empty;
                switch (action)
                {
                    case "queryOrder":
                        result = QueryOrder(out weixin_trade_no);
                        if (result)
                        {
                            // Reply format is ok|<WeChat transaction id> for a paid order, and
                            // error otherwise, including when the lookup fails.
                            Response.Write("ok|" + weixin_trade_no);
                        }
                        else
                        {
                            Response.Write("error");
                        }
                        Response.End();
                        break;
                }
                return;
            }

            var outTradeNo = Request.QueryString["out_trade_no"];
            // ShowErrorInfo ends the response, so the code below runs only with a non-empty
            // out_trade_no.
            if (string.IsNullOrEmpty(outTradeNo))
            {
                ShowErrorInfo("参数[out_trade_no]的值无效！");
            }

            PayonlineTempOrderInfo payonlineTempOrderInfo = null;
            try
            {
                payonlineTempOrderInfo = Payonline.GetTempOrderEntity(outTradeNo);
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (System.Exception ex)
            {
                ShowErrorInfo("读取临时支付订单信息时发生异常：" + ex.Message);
            }

            // A RID of 0 is treated the same as no record.
            if (payonlineTempOrderInfo == null || payonlineTempOrderInfo.RID == 0)
            {
                ShowErrorInfo("临时支付订单不存在，请检查您是否修改了参数[out_trade_no]的值！");
            }

            // IsPayed holds the string "1" for an order already paid.
            if (payonlineTempOrderInfo.IsPayed == "1")
            {
                ShowErrorInfo("该订单已经支付过，请不要重复支付！");
            }

            // F2 gives two decimals, e.g. 12.5 becomes "12.50"; the same string feeds the label
            // and the cent amount below.
            string total_fee = payonlineTempOrderInfo.Order_Charges.ToString("F2");//临时订单的总金额
            string orderType = payonlineTempOrderInfo.Biz_Type;//订单类型
            string biz_No = payonlineTempOrderInfo.Biz_No;//业务订单号
            string kuaiJieMemberID = payonlineTempOrderInfo.MemberID;//会员ID
            string productDesc = payonlineTempOrderInfo.Product_Desc;//订单描述

            //页面输出显示
            this.lblTotalFee.Text = total_fee;
            this.hfOrderType.Value = orderType;

            //服务器异步通知地址
            string notify_url = "";


            //获取域名url
            string domainurl = this.Request.Url.ToString().Substring(0, this.Request.Url.ToString().IndexOf("?")).Replace(this.Request.RawUrl.Substring(0, this.Request.RawUrl.ToString().IndexOf("?")), "");
            notify_url = domainurl + "/plugins/payment/weixin/notify_url.aspx";

            // Biz_Type is compared with the enum's numeric text, so the order type is expected as
            // a number string.
            if (orderType == Enums.Payonline.OrderBizType.WalletCharge.ToString("d"))
            {
                //订单完成跳转页面
                string returnUrl = domainurl + "/plugins/payment/weixin/native/return_url_charge.aspx";
            }
            else if (orderType == Enums.Payonline.OrderBizType.ProductOrder.ToString("d"))
            {
                //订单完成跳转页面
                string returnUrl = domainurl + "/plugins/payment/weixin/native/return_url_shopping.aspx";
            }

            //微信支付参数
            string weixin_subject = biz_No;
            string weixin_body = productDesc;
            string weixin_show_url = "";
            // The gateway takes the fee in cents: "12.50" becomes 1250.
            int weixin_total_fee = Convert.ToInt32(decimal.Parse(total_fee) * 100); //总金额要以分为单位
            // Attach carries member ID, order type and business number joined by |, e.g.
            // 88|2|B100.
            string weixin_attach = kuaiJieMemberID + "|" + orderType + "|" + biz_No;
            string weixin_timeout = null, weixin_token_id = null;
            string weixin_pay_info = null;
            //商家系统订单号
            this.hfOutTradeNo.Value = outTradeNo;

            // The same four Config values are used for the pay URL here and for the status query.
            Config config = new Config();
            WxPayContext context = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

            // GetPayUrl fills the prepay id and pay info by ref; when it returns false no QR image
            // is set and the page shows only the amount.
            if (NativePay.GetPayUrl(context, weixin_subject, weixin_body, weixin_show_url, weixin_total_fee, weixin_attach, outTradeNo, notify_url, ref weixin_token_id, ref weixin_pay_info, ref weixin_timeout))
            {
                LogHelper.Info("PRINENOR.Modules.Plugins.Payment.Wexin_NATIVE order_pay_native.aspx", "已成功创建微信预支付订单（out_trade_no:" + outTradeNo + ",prepay_id:" + weixin_token_id + "）！");
                
                // Pay info is URL-encoded so it travels as a single query value for
                // MakeQRCode.aspx to render.
                imgQRCode.ImageUrl = "MakeQRCode.aspx?data=" + HttpUtility.UrlEncode(weixin_pay_info);
            }
        }

        /// <summary>
        /// Reads out_trade_no through Request, which covers both query string and form. It passes
        /// an empty WeChat transaction id, so the lookup is by merchant number.
        /// </summary>
        private bool QueryOrder(out string weixin_trade_no)
        {
            weixin_trade_no = "";
            string out_trade_no = Request["out_trade_no"];
            try
            {
                Config config = new Config();
                WxPayContext context = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);
                string weixin_status = null;
                string weixin_message = null, weixin_tradeNo = null, attach = null;
                string orderTradeState = null;
                string openID = null;
                string transaction_id = null;
                string bankType = null;
                string timeEnd = null;
                string totalFee = null;
                bool run = OrderQuery.Run(context, weixin_trade_no, out_trade_no, ref transaction_id, ref weixin_tradeNo, ref timeEnd, ref bankType, ref weixin_status, ref weixin_message, ref orderTradeState, ref openID, ref attach, ref totalFee);

                // The transaction id is copied out even when the order is unpaid; the caller
                // writes it only on a true result.
                weixin_trade_no = transaction_id;

                // Only trade state SUCCESS counts as paid; any other state, or a failed call,
                // gives false.
                if (run && orderTradeState == "SUCCESS")
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception during the query is reported as not paid rather than passed on.
                return false;
            }
        }

        /// <summary>
        /// 显示错误提示信息
        /// </summary>
        /// <param name="errorInfo"></param>
        public void ShowErrorInfo(string errorInfo)
        {
            // Writes the message, a rule and a link back to /mycenter/, then Response.End stops
            // the page, so callers need no return after calling it.
            Response.Write(errorInfo);
            Response.Write("<hr />");
            Response.Write("<a href='/mycenter/'>返回</a>");
            Response.End();
        }
    }
}
