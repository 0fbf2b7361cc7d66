/*
 * Handles an admin refund for a WeChat payment order in two passes through one page. On a plain
 * request, Page_Load looks up the local paid order by unified_order_no and stops with a message if
 * it is missing or marked finished. On the first load it fills the refund-fee box and hidden
 * fields. When the client calls the page again with act=save, Weixin_MICROPAY_Refund_Submit takes
 * over. It reads those posted form fields through BuildPayContent, checks the amount against the
 * local order, and sends the refund to the platform. On success it saves a local refund record,
 * and the page answers "ok|<refund number>" or the error text.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities;
using Weixin.Pay.SDK;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.SDK;
using System.Text;
using PRINENOR.FX.WebBase;
using PRINENOR.Controls;
using PRINENOR.Modules.Payonline.Core.Business;
using System.Globalization;
using Weixin.Pay.SDK.APIs;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_
{
    public partial class order_refund : BasePage_Admin_Root
    {
        private string logKeyPoint_PageName = "order_refund.aspx";

        /// <summary>
        /// Works as two endpoints. With an act query value it answers a submit call with plain text
        /// and ends the response. Without one it validates the query string and prepares the form
        /// that the submit call later posts back.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 事件处理

            //事件
            string _event = Request.QueryString["act"];
            // Any non-empty act value is handled here and never reaches the form-rendering code
            // below, including values other than "save".
            if (!String.IsNullOrEmpty(_event))
            {
                //执行退款提交逻辑
                bool executeResult = false;
                string localSystem_Payonline_OrderNo = null;
                string errorInfo = null;

                // Only "save" runs the refund. For any other value executeResult stays false, so
                // the else branch below reports the unknown value.
                switch (_event)
                {
                    case "save":
                        executeResult = Weixin_MICROPAY_Refund_Submit(out localSystem_Payonline_OrderNo, out errorInfo);
                        break;
                }

                if (executeResult)
                {
                    // The reply is a pipe-separated success marker followed by the local refund
                    // number, which is the generated out_refund_no. The client splits the reply on
                    // "|".
                    Response.Write("ok|" + localSystem_Payonline_OrderNo);
                    Response.End();
                }
                else
                {
                    // The unknown act value is HTML-encoded before it is echoed back, because it
                    // comes straight from the query string.
                    if (_event != "save") errorInfo = "未知的参数值：act=" + HttpUtility.HtmlEncode(_event);
                    Response.Write(errorInfo);
                    Response.End();
                }
                return;
            }
            #endregion

            #region 页面加载处理逻辑

            //获取参数              
            string out_trade_no = Request.QueryString["unified_order_no"];

            string batch_no = Request.QueryString["batch_no"];
            // ShowErrorInfo ends the response, so a missing batch_no, batch_num or detail_data
            // stops the page here. These three values are only checked for presence.
            if (String.IsNullOrEmpty(batch_no)) ShowErrorInfo("参数[batch_no]的值无效！");
            string batch_num = Request.QueryString["batch_num"];
            if (String.IsNullOrEmpty(batch_num)) ShowErrorInfo("参数[batch_num]的值无效！");
            string detail_data = Request.QueryString["detail_data"];
            if (String.IsNullOrEmpty(detail_data)) ShowErrorInfo("参数[detail_data]的值无效！");

            //获取订单明细
            PayonlineSucOrderInfo payonlineSucOrderInfo = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(out_trade_no);
            // An RID of 0 is treated the same as no record. Response.End stops the request, so the
            // Is_Finished check below never runs on a null order.
            if (payonlineSucOrderInfo == null || payonlineSucOrderInfo.RID == 0)
            {
                Response.Write("订单号为 " + HttpUtility.HtmlEncode(out_trade_no) + " 的统一支付订单不存在，不能进行退款!");
                Response.End();
            }
            // Is_Finished is compared with the numeric string form of YesNo.Yes. An order flagged
            // this way cannot be refunded through the platform.
            if (payonlineSucOrderInfo.Is_Finished == PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d"))
            {
                Response.Write("该笔订单已过支付平台退款期效，不能通过支付平台进行退款！");
                Response.End();
            }

            // The fields are filled only on the first GET. The submit call later reads
            // txtRefundFee and hfPayonlineOrderNo from the posted form, so these controls must
            // keep their names.
            if (!this.Page.IsPostBack)
            {
                // The proposed refund is the second '^'-separated field of detail_data. For
                // example, "a^12.5^b" gives 12.5, which is shown as "12.50". A value with fewer
                // than two fields or a non-numeric second field throws here.
                decimal refundAmount = decimal.Parse(detail_data.Split('^')[1]);
                txtRefundFee.Text = refundAmount.ToString("F2");

                // The total and the platform trade number shown here are for display only.
                // BuildPayContent reads both again from the local order record instead of trusting
                // the posted values.
                hfTotalFee.Value = payonlineSucOrderInfo.Payed_Amount.ToString("F2");
                hfPayonlineOrderNo.Value = payonlineSucOrderInfo.Order_No;
                hfPaymentPlatTradeNo.Value = payonlineSucOrderInfo.PaymentPlat_Trade_No;
            }

            #endregion
        }

        /// <summary>
        /// 微信 - 交易退款 - 退款提交
        /// </summary>
        private bool Weixin_MICROPAY_Refund_Submit(out string localSystem_Payonline_OrderNo, out string errorInfo)
        {
            // Both out values start empty, so a caller that gets false from an early check can
            // still write errorInfo safely.
            localSystem_Payonline_OrderNo = String.Empty;
            errorInfo = String.Empty;

            #region 局部变量

            //日志跟踪经过的方法名
            string logKeyPointMethodName = "Weixin_MICROPAY_Refund_Submit";
            string logKeyPoint = logKeyPoint_PageName + " " + logKeyPointMethodName;
            //日志数据
            StringBuilder sbLogData = null;

            //本方法是否处理成功
            bool executeResult = false;
            // GlobalResult tracks the platform call and is what the method returns. executeResult
            // tracks only the local record save.
            bool GlobalResult = false;


            LogHelper.Info(logKeyPoint, "退款开始……");


            Config config = new Config();

            WeixinTradeRefundContentBuilder content;
            // BuildPayContent has already rejected a missing or finished order and a non-numeric
            // or non-positive fee. So content.out_trade_no below always names an existing local
            // order.
            if (!BuildPayContent(out content, out errorInfo)) return false;

            //检查是否分账
            PayonlineSucOrderInfo payonlineSucOrder = PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(content.out_trade_no);

            //如果传入的退款金额大于支付的金额，则提示用户
            if (decimal.Parse(content.refund_amount) > payonlineSucOrder.Payed_Amount)
            {
                errorInfo = "退款金额不能大于支付金额（" + payonlineSucOrder.Payed_Amount.ToString("F2") + "）！";
                return false;
            }

            if (decimal.Parse(content.refund_amount) <= 0)
            {
                errorInfo = "退款金额不能小于0！";
                return false;
            }

            #region 提交退款

            //请求数据 -- 日志
            sbLogData = new StringBuilder();
            sbLogData.AppendLine("请求参数（WeixinTradeRefundContentBuilder）:");
            sbLogData.AppendLine("==========================");
            sbLogData.AppendLine("微信平台被退订单号(weixin_trade_no):" + content.weixin_trade_no);
            sbLogData.AppendLine("商户系统被退订单号(out_trade_no):" + content.out_trade_no);
            sbLogData.AppendLine("商户系统退款单号(out_refund_no):" + content.out_refund_no);
            sbLogData.AppendLine("退款金额(refund_amount):" + content.refund_amount);
            LogHelper.Info(logKeyPoint, sbLogData.ToString());



            // The merchant refund number generated in BuildPayContent is kept here. It becomes the
            // local Refund_Trade_No, while the platform's own refund number goes to
            // PaymentPlat_Trade_No.
            string paymentPlatTradeNo = content.out_refund_no;
            string Refund_Trade_No = "";
            try
            {

                // Unlike the context built in BuildPayContent, this one also carries the SSL
                // certificate path and password, which the refund call is given.
                WxPayContext _wxStrongPayContext = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY, config.SSLCERT_PATH, config.SSLCERT_PASSWORD);
                // Amounts are sent as integer hundredths. For example, "20.00" becomes 2000 and
                // "12.5" becomes 1250. Convert.ToInt32 rounds any third decimal place to the
                // nearest whole value.
                string total_fee = Convert.ToInt32((decimal.Parse(content.total_amount) * 100)).ToString();
                string refund_fee = Convert.ToInt32((decimal.Parse(content.refund_amount) * 100)).ToString();

                string refundOrderNo = "";
                string errMsg = null;
                // Refund.Run reports success through its return value. On success it fills
                // refundOrderNo; on failure it fills errMsg.
                bool re = Weixin.Pay.SDK.Biz.Refund.Run(_wxStrongPayContext, content.out_refund_no, content.weixin_trade_no, content.out_trade_no, total_fee, refund_fee, ref refundOrderNo, ref errMsg);

                if (re)
                {
                    Refund_Trade_No = refundOrderNo;
                    GlobalResult = true;
                }
                else
                {
                    // A platform failure is turned into an exception so that it and any thrown SDK
                    // error share one catch path, which copies the message into errorInfo.
                    throw new Exception(errMsg);
                }

            }
            catch (Exception ex)
            {
                GlobalResult = false;
                //返回失败结果
                errorInfo = ex.Message;
            }


            //返回数据 - 日志
            sbLogData = new StringBuilder();
            //输出结果
            if (GlobalResult)
            {
                sbLogData.AppendLine("退款申请提交成功，准备处理本地系统业务数据……");
                LogHelper.Info(logKeyPoint, sbLogData.ToString());

                #region 处理退款本地系统业务数据(添加退款记录，更改订单状态等等)
                // The platform refund has already gone through at this point. A failure here is
                // only logged and reported through errorInfo; it does not undo the refund.
                try
                {


                    //准备退款数据
                    PayonlineRefundInfo refundInfo = new PayonlineRefundInfo();


                    // The record copies the payment interface, buyer, member and business fields
                    // from the original paid order, so the refund can be traced back to it.
                    refundInfo.Payment_Interface_ID = payonlineSucOrder.Payment_Interface_ID;


                    // The factory code and name are looked up through the order's payment
                    // interface rather than hard-coded.
                    PaymentInterfaceInfo paymentInterfaceInfo = new PaymentInterface().GetEntity(refundInfo.Payment_Interface_ID);
                    string factory_Code = paymentInterfaceInfo.Factory_Code;
                    var factory = new PaymentFactory().GetEntity(factory_Code);
                    string factory_Name = factory.Factory_Name;


                    refundInfo.Refund_Trade_No = paymentPlatTradeNo;
                    refundInfo.Order_No = content.out_trade_no;

                    refundInfo.Factory_Code = factory_Code;
                    refundInfo.Factory_Name = factory_Name;
                    refundInfo.Payment_Interface_Name = paymentInterfaceInfo.Interface_Name;
                    // The merchant ID from Config fills both the seller ID and the seller account
                    // fields.
                    refundInfo.Seller_ID = config.MCHID;
                    refundInfo.Seller_Account_No = config.MCHID;
                    refundInfo.PaymentPlat_Trade_No = Refund_Trade_No;
                    refundInfo.Biz_Type = payonlineSucOrder.Biz_Type;
                    refundInfo.Biz_No = payonlineSucOrder.Biz_No;
                    refundInfo.CardNo = payonlineSucOrder.CardNo;
                    refundInfo.MemberID = payonlineSucOrder.MemberID;
                    refundInfo.Member_Name = payonlineSucOrder.Member_Name;
                    refundInfo.MobileNo = payonlineSucOrder.MobileNo;
                    refundInfo.Buyer_ID = payonlineSucOrder.Buyer_ID;
                    refundInfo.Buyer_Account_No = payonlineSucOrder.Buyer_Account_No;
                    refundInfo.Buyer_Account_Name = payonlineSucOrder.Buyer_Account_Name;
                    refundInfo.Certificate_Type = payonlineSucOrder.Certificate_Type;
                    refundInfo.Certificate_No = payonlineSucOrder.Certificate_No;
                    refundInfo.Bank_Code = payonlineSucOrder.Bank_Code;
                    refundInfo.Bank_Name = payonlineSucOrder.Bank_Name;
                    refundInfo.Bank_Card_Type = payonlineSucOrder.Bank_Card_Type;
                    refundInfo.Pay_Type_Desc = payonlineSucOrder.Pay_Type_Desc;
                    refundInfo.Product_Desc = payonlineSucOrder.Product_Desc;
                    refundInfo.Request_Refund_Date = DateTime.Now;
                    refundInfo.Request_Refund_Amount = decimal.Parse(content.refund_amount);
                    refundInfo.Request_Refund_Reason = string.Empty;
                    refundInfo.Notify_ID = string.Empty;
                    refundInfo.Notify_Time = string.Empty;
                    refundInfo.Notify_Type = string.Empty;




                    // Status, result and business outcome are all written as success, because this
                    // code only runs after the platform accepted the refund.
                    refundInfo.Refund_Status = PRINENOR.Modules.Payonline.Core.Enums.PayonlineRefund.RefundStatus.RefundPost.ToString("d");
                    refundInfo.Refund_Result = PRINENOR.Modules.Payonline.Core.Enums.PayonlineRefund.RefundResult.Success.ToString("d");
                    refundInfo.Refund_Date = DateTime.Now;
                    refundInfo.Biz_ProcessResult = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizProcessResult.SUCCESSFUL.ToString("d");
                    // The transaction type is recorded as face-to-face payment for every refund
                    // made from this page.
                    refundInfo.BizTransaction_Type = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType.Pay_F2F.ToString("d");
                    // The shop and operator values come from the base admin page and record who
                    // performed the refund.
                    refundInfo.Shop_Code = ShopCode;
                    refundInfo.Shop_Name = ShopName;
                    refundInfo.Operator_Code = EmployeeID;
                    refundInfo.Operator_Name = EmployeeName;





                    //调用BLL实体，操作数据库，处理自己的业务
                    if (new PayonlineRefund().Add(refundInfo, out errorInfo))
                    {
                        executeResult = true;
                        // The number handed back to the page is the locally generated refund
                        // number, not the platform's refund order number.
                        localSystem_Payonline_OrderNo = refundInfo.Refund_Trade_No;
                        LogHelper.Info(logKeyPoint, "本地系统业务数据处理成功！");
                    }
                    else
                    {
                        executeResult = false;
                        LogHelper.Info(logKeyPoint, "本地系统业务数据处理失败：" + errorInfo);
                    }

                    //输出日志
                    sbLogData = new StringBuilder();

                    sbLogData.AppendLine("本地退款记录:");
                    sbLogData.AppendLine("==========================");
                    sbLogData.AppendLine("Refund_Trade_No:" + refundInfo.Refund_Trade_No);
                    sbLogData.AppendLine("Order_No:" + refundInfo.Order_No);
                    sbLogData.AppendLine("Factory_Code:" + refundInfo.Factory_Code);
                    sbLogData.AppendLine("Factory_Name:" + refundInfo.Factory_Name);
                    sbLogData.AppendLine("Payment_Interface_Name:" + refundInfo.Payment_Interface_Name);
                    sbLogData.AppendLine("Seller_ID:" + refundInfo.Seller_ID);
                    sbLogData.AppendLine("Seller_Account_No:" + refundInfo.Seller_Account_No);
                    sbLogData.AppendLine("PaymentPlat_Trade_No:" + refundInfo.PaymentPlat_Trade_No);
                    sbLogData.AppendLine("Biz_Type:" + refundInfo.Biz_Type);
                    sbLogData.AppendLine("Biz_No:" + refundInfo.Biz_No);
                    sbLogData.AppendLine("CardNo:" + refundInfo.CardNo);
                    sbLogData.AppendLine("MemberID:" + refundInfo.MemberID);
                    sbLogData.AppendLine("Member_Name:" + refundInfo.Member_Name);
                    sbLogData.AppendLine("MobileNo:" + refundInfo.MobileNo);
                    sbLogData.AppendLine("Buyer_ID:" + refundInfo.Buyer_ID);
                    sbLogData.AppendLine("Buyer_Account_No:" + refundInfo.Buyer_Account_No);
                    sbLogData.AppendLine("Product_Desc:" + refundInfo.Product_Desc);
                    sbLogData.AppendLine("Request_Refund_Amount:" + refundInfo.Request_Refund_Amount);
                    // Dates are logged with an invariant culture so the log format does not depend
                    // on the server's regional settings.
                    sbLogData.AppendLine("Request_Refund_Date:" + refundInfo.Request_Refund_Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    sbLogData.AppendLine("Request_Refund_Reason:" + refundInfo.Request_Refund_Reason);
                    sbLogData.AppendLine("Refund_Status:" + refundInfo.Refund_Status);
                    sbLogData.AppendLine("Refund_Result:" + refundInfo.Refund_Result);
                    sbLogData.AppendLine("Refund_Date:" + refundInfo.Refund_Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                    sbLogData.AppendLine("Biz_ProcessResult:" + refundInfo.Biz_ProcessResult);
                    sbLogData.AppendLine("BizTransaction_Type:" + refundInfo.BizTransaction_Type);
                    sbLogData.AppendLine("Shop_Code:" + refundInfo.Shop_Code);
                    sbLogData.AppendLine("Shop_Name:" + refundInfo.Shop_Name);
                    sbLogData.AppendLine("Operator_Code:" + refundInfo.Operator_Code);
                    sbLogData.AppendLine("Operator_Name:" + refundInfo.Operator_Name);
                    sbLogData.AppendLine("==========================");
                    sbLogData.AppendLine("localSystem_ProcessResult:" + executeResult);
                    sbLogData.AppendLine("localSystem_ProcessFailedReason:" + errorInfo);

                    LogHelper.Info(logKeyPoint, sbLogData.ToString());
                }
                catch (Exception ex)
                {
                    executeResult = false;
                    string innerExceptionInfo = ex.Message;
                    errorInfo = innerExceptionInfo;
                    LogHelper.Info(logKeyPoint, "本地系统业务数据处理异常：" + ex.ToString());
                }
                #endregion



                LogHelper.Info(logKeyPoint, "退款结束。");
            }
            else
            {
                sbLogData.AppendLine("退款申请提交失败：" + errorInfo);
                LogHelper.Info(logKeyPoint, sbLogData.ToString());
                return false;
            }
            #endregion

            #endregion

            // The returned value reflects the platform submission. If the local save failed, the
            // outcome only shows in the log, and localSystem_Payonline_OrderNo stays empty.
            return GlobalResult;
        }

        /// <summary>
        /// 组织微信平台的退款提交数据
        /// </summary>
        /// <returns></returns>
        private bool BuildPayContent(out WeixinTradeRefundContentBuilder builder, out string errorInfo)
        {
            #region 留空

            // The out parameters are assigned first because every early return below must leave
            // them set.
            builder = new WeixinTradeRefundContentBuilder();
            errorInfo = "";

            #endregion

            #region 局部变量
            Config config = new Config();

            //【请求业务表单项定义】
            string total_fee = null;
            string refund_fee = null;
            string out_trade_no = null;
            string paymentPlatTradeNo = null;

            #endregion

            #region 初始化数据
            try
            {


                #region 【请求字段值】
                // These names match the controls filled on the first page load. The refund fee is
                // the only value taken from the user's input.
                refund_fee = Request.Form["txtRefundFee"];//退款金额
                out_trade_no = Request.Form["hfPayonlineOrderNo"];//商家订单号

                //订单总金额及微信交易号以本地订单记录为准
                PayonlineSucOrderInfo payonlineSucOrderInfo = String.IsNullOrEmpty(out_trade_no) ? null : PRINENOR.Modules.Payonline.Core.Business.Payonline.GetEntityByOrderNo(out_trade_no);
                if (payonlineSucOrderInfo == null || payonlineSucOrderInfo.RID == 0)
                {
                    errorInfo = "订单号为 " + out_trade_no + " 的统一支付订单不存在，不能进行退款!";
                    return false;
                }
                if (payonlineSucOrderInfo.Is_Finished == PRINENOR.BizComponents.CommonEntities.Enums.YesNo.Yes.ToString("d"))
                {
                    errorInfo = "该笔订单已过支付平台退款期效，不能通过支付平台进行退款！";
                    return false;
                }
                // The order number, total and WeChat trade number are replaced with the stored
                // values, so tampered hidden fields cannot change them.
                out_trade_no = payonlineSucOrderInfo.Order_No;//商家订单号
                // The total is formatted with two decimals, for example 20 becomes "20.00", before
                // being parsed again for the conversion to hundredths.
                total_fee = payonlineSucOrderInfo.Payed_Amount.ToString("F2");//订单总金额
                paymentPlatTradeNo = payonlineSucOrderInfo.PaymentPlat_Trade_No;//微信交易号

                // A parse failure and a non-positive amount both land in this catch and produce
                // the same message. For example, "abc", "0" and "-3" are all rejected.
                try
                {
                    decimal requestFundFeeDecimal = decimal.Parse(refund_fee);
                    if (requestFundFeeDecimal <= 0)
                    {
                        throw new Exception("无效的退款金额！");
                    }
                }
                catch
                {
                    errorInfo = "01|退款金额无效!";
                    return false;
                }



                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            // This context has no certificate. It is used only to generate the refund number.
            WxPayContext _wxStrongPayContext = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

            builder.out_trade_no = out_trade_no;
            builder.weixin_trade_no = paymentPlatTradeNo;
            builder.total_amount = total_fee;
            builder.refund_amount = refund_fee;
            // A new merchant refund number is generated on every submit, so each save request is a
            // separate refund attempt.
            builder.out_refund_no = WxPayAPI.GenerateOutTradeNo(_wxStrongPayContext);
            return true;
        }

        /// <summary>
        /// Response.End ends the request, so callers do not continue after an error. The message is
        /// written without encoding.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.End();
        }

        /// <summary>
        /// Carries the refund request between BuildPayContent and the submit method. Amounts are
        /// kept as decimal strings in currency units and converted to hundredths only at
        /// submission.
        /// </summary>
        class WeixinTradeRefundContentBuilder
        {
            public string total_amount;
            public string refund_amount;

            public string out_trade_no;
            public string weixin_trade_no;

            public string out_refund_no;

        }

    }
}
