/*
 * Starts a WAP payment with the same flow as the PC page. Interface "zhifubao_WAP" must be enabled
 * and the member and query parameters must be valid. A temporary unpaid order is then stored under
 * a new GUID, and the HTML from BuildRequest for a sorted parameter set is written out. This page
 * uses the mobile service value from config, passes the caller's show_url through, builds the site
 * root once and links errors back to /mycenter/mobile/. Every failed check ends the request
 * through ShowErrorInfo.
 */
using System;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using PRINENOR.Utils;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Enums;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP.ClassLibrary.SDK;
using System.Threading;
using PayonlineEnums = PRINENOR.Modules.Payonline.Core.Enums.Payonline;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP
{
    public class order_pay : BasePage_Admin
    {
        protected void Page_Load(object sender, EventArgs e) {
            //检查接口是否可用
            var interfaceSvc = new PaymentInterface();
            var interfaceInfo = interfaceSvc.GetEntity("zhifubao_WAP");
            // Any status other than "1" ends the request.
            if (interfaceInfo.Interface_Status != "1") {
                this.ShowErrorInfo("该支付接口未启用！");
            }

            #region 创建在线支付订单

            //获取订单及会员会员信息，进入支付环节
            string memberID = this.MemberID;
            string orderType = Request.QueryString["ordertype"];
            string bizNO = Request.QueryString["bizno"];
            string totalFee = Request.QueryString["total_fee"];
            // show_url is passed to the gateway as given.
            string show_url = Request.QueryString["show_url"];

            if (string.IsNullOrEmpty(memberID)) {
                this.ShowErrorInfo("参数[memberID]的值无效！");
            }

            if (string.IsNullOrEmpty(orderType)) {
                this.ShowErrorInfo("参数[ordertype]的值无效！");
            }

            if (string.IsNullOrEmpty(totalFee)) {
                this.ShowErrorInfo("参数[totalFee]的值无效！");
            }

            // Casting to int and formatting with "d" gives the numeric value as text, so ordertype
            // must match that number.
            if (orderType != ((int)PayonlineEnums.OrderBizType.WalletCharge).ToString("d")
                && orderType != ((int)PayonlineEnums.OrderBizType.ProductOrder).ToString("d")
                ) {
                this.ShowErrorInfo("参数[ordertype]的值无效！");
            }

            //商品订单的金额取自商城订单本身，不取客户端传入的值
            if (orderType == ((int)PayonlineEnums.OrderBizType.ProductOrder).ToString("d")) {
                // For product orders the amount comes from the shop order found by bizno,
                // formatted with two decimals, e.g. 8 becomes "8.00".
                totalFee = new PRINENOR.Modules.Shop.Core.Business.Sale.Order().GetEntity(bizNO, false).Order_Charges.ToString("F2");
            }

            decimal orderTotalFee;
            try {
                // Unparsable text and values of zero or less reach the same catch and the same
                // message.
                orderTotalFee = decimal.Parse(totalFee);
                if (orderTotalFee <= 0) {
                    throw new Exception("totalFee的值不能为小于或等于0的数字！");
                }
            }
            catch {
                this.ShowErrorInfo("参数[totalFee]的值无效！");
            }

            //获取会员信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = null;
            try {
                // If ShowErrorInfo ends the response inside this try, the empty
                // ThreadAbortException handler keeps it from being reported as a read error. The
                // runtime raises the abort again after that handler.
                memberInfo = Member.GetEntity(memberID);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID)) {
                    this.ShowErrorInfo("ID为 " + memberID + " 的会员不存在！");
                }
            }
            catch (ThreadAbortException) {
            }
            catch (Exception ex) {
                this.ShowErrorInfo("读取会员信息时发生异常：" + ex.Message);
            }

            //创建在线支付订单
            string return_url = "";
            string notify_url = "";
            //取站点域名
            string basePath = Request.Url.ToString().Substring(0, Request.Url.ToString().IndexOf("?")).Replace(Request.RawUrl.Substring(0, Request.RawUrl.ToString().IndexOf("?")), "");
            notify_url = basePath + "/plugins/payment/zhifubao/wap/notify_url.aspx";

            //生成POST表单
            Submit submitSvc = new Submit();
            //构造请求参数
            string orderNO = Guid.NewGuid().ToString();
            string orderSubject = "";
            string orderTotalFeeResult = totalFee;
            string orderBody = string.Empty;

            // Only these two types reach this point, so return_url is always set.
            if (orderType == ((int)PayonlineEnums.OrderBizType.WalletCharge).ToString("d")) {
                orderSubject = "会员账户充值";
                return_url = basePath + "/plugins/payment/zhifubao/wap/return_url_charge.aspx";
            }
            else if (orderType == ((int)PayonlineEnums.OrderBizType.ProductOrder).ToString("d")) {
                orderSubject = "商品订单";
                return_url = basePath + "/plugins/payment/zhifubao/wap/return_url_shopping.aspx";
            }

            //取配置参数设置信息
            ClassLibrary.SDK.Config config = new ClassLibrary.SDK.Config();

            try {
                PayonlineTempOrderInfo orderInfo = new PayonlineTempOrderInfo();

                //提取支付接口相关信息
                orderInfo.Payment_Interface_ID = "zhifubao_WAP";
                var paymentIntfInfo = new PaymentInterface().GetEntity(orderInfo.Payment_Interface_ID);
                string factoryCode = paymentIntfInfo.Factory_Code;
                string factoryName = new PaymentFactory().GetEntity(factoryCode).Factory_Name;

                //赋值在线支付订单
                orderInfo.Order_No = orderNO;
                orderInfo.Factory_Code = factoryCode;
                orderInfo.Factory_Name = factoryName;
                orderInfo.Payment_Interface_Name = paymentIntfInfo.Interface_Name;
                // Seller fields come from the SDK config rather than from the request.
                orderInfo.Seller_ID = config.seller_id;
                orderInfo.Seller_Account_No = config.seller_account_no;
                orderInfo.PaymentPlat_Trade_No = string.Empty;
                orderInfo.Biz_Type = orderType;
                orderInfo.Biz_No = bizNO;
                orderInfo.CardNo = memberInfo.CardNo;
                orderInfo.MemberID = memberInfo.MemberID;
                orderInfo.Member_Name = memberInfo.MemberName;
                orderInfo.MobileNo = memberInfo.MobileNo;
                // orderTotalFeeResult has already parsed as a positive decimal earlier, so this
                // parse succeeds.
                orderInfo.Order_Charges = decimal.Parse(orderTotalFeeResult);
                orderInfo.Product_Desc = orderSubject;
                // New records start unpaid, with no pay date, zero attempts and no failure reason.
                orderInfo.IsPayed = ((int)PayonlineEnums.OrderIsPayed.No).ToString("d");
                orderInfo.Last_Pay_Date = DateHelper.NULL_DATE;
                orderInfo.Order_Create_Date = DateTime.Now;
                orderInfo.Pay_Try_Times = 0;
                orderInfo.Failed_Reason = string.Empty;
                orderInfo.BizTransaction_Type = ((int)PayonlineEnums.BizTransactionType.Pay_Online).ToString("d");
                orderInfo.Shop_Code = string.Empty;
                orderInfo.Shop_Name = string.Empty;
                orderInfo.Operator_Code = string.Empty;
                orderInfo.Operator_Name = string.Empty;

                string retInfo = null;
                // A false result shows retInfo and ends the request.
                bool createResult = PRINENOR.Modules.Payonline.Core.Business.Payonline.CreateOrder(orderInfo, out retInfo);
                if (!createResult) {
                    ShowErrorInfo("创建在线支付订单失败：" + retInfo);
                }
            }
            catch (ThreadAbortException) {
            }
            catch (Exception ex) {
                ShowErrorInfo("创建在线支付订单时发生异常：" + ex.Message);
            }

            #endregion

            //Parameter
            SortedDictionary<string, string> sParaTemp = new SortedDictionary<string, string>();
            // The sorted dictionary orders keys whatever the Add order; the service value here is
            // the mobile one.
            sParaTemp.Add("service", config.service_mobile);
            sParaTemp.Add("partner", config.partner);
            sParaTemp.Add("seller_id", config.seller_id);
            sParaTemp.Add("_input_charset", config.input_charset.ToLower());
            sParaTemp.Add("payment_type", config.payment_type);
            sParaTemp.Add("notify_url", notify_url);
            sParaTemp.Add("return_url", return_url);
            sParaTemp.Add("out_trade_no", orderNO);
            sParaTemp.Add("subject", orderSubject);
            // A missing show_url adds a null value, which SortedDictionary accepts because only
            // keys must be non-null.
            sParaTemp.Add("show_url", show_url);
            sParaTemp.Add("total_fee", decimal.Parse(orderTotalFeeResult).ToString("F2"));
            sParaTemp.Add("body", orderBody);

            // This string serves as the log context for LogHelper and BuildRequest.
            string defaultErrURL = "PRINENOR.Modules.Plugins.Payment.Zhifubao_WAP order_pay.aspx";
            ClassLibrary.LogHelper.Info(defaultErrURL, "开始发送支付请求……");
            //建立请求
            string requestHtml = submitSvc.BuildRequest(sParaTemp, "get", "确认", defaultErrURL);
            // The generated HTML is the whole response body.
            Response.Write(requestHtml);
        }

        /// <summary>
        /// 显示错误信息并终止运行
        /// </summary>
        public void ShowErrorInfo(string errorInfo) {
            // Writes the message, a rule and a link to /mycenter/mobile/. Response.End then raises
            // ThreadAbortException, so the caller stops at this call.
            this.Response.Write(errorInfo);
            this.Response.Write("<hr />");
            this.Response.Write("<a href='/mycenter/mobile/'>返回首页</a>");
            this.Response.End();
        }
    }
}
