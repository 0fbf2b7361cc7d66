/*
 * Starts a PC payment for a wallet top-up or a shop order. Page_Load checks that interface
 * "zhifubao_PC" is enabled and validates the member and the query parameters. It then stores a
 * temporary unpaid order under a new GUID order number and writes the HTML that BuildRequest
 * returns for a sorted parameter set. Every failed check goes through ShowErrorInfo, whose
 * Response.End stops the request, so each later step can rely on the earlier checks having passed.
 * The same GUID links the stored temporary order to the out_trade_no sent to the gateway.
 */
using System;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Enums;
using PayonlineEnums = PRINENOR.Modules.Payonline.Core.Enums.Payonline;

using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.Model;

using System.Threading;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC
{
    public class order_pay : PRINENOR.Modules.MyCenter.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The interface code is used both to look up the interface status and as
            // Payment_Interface_ID on the temporary order.
            String interfaceCode = "zhifubao_PC";

            // 读取当前支付接口信息
            PaymentInterface pInterface = new PaymentInterface();
            PaymentInterfaceInfo interfaceInfo = pInterface.GetEntity(interfaceCode);
            // Any status other than the string "1" ends the request here.
            if (interfaceInfo.Interface_Status != "1")
            {
                ShowErrorInfo("该支付接口未启用！");
            }

            // 不可信数据（这些数据可以由客户端自由拼字符串）
            String memberID = this.MemberID;
            String orderType = Request.QueryString["ordertype"];
            String bizNo = Request.QueryString["bizno"];
            String totalFee = Request.QueryString["total_fee"];

            if ( String.IsNullOrEmpty(memberID) )
            {
                ShowErrorInfo("参数[memberID]的值无效！");
            }
            if (String.IsNullOrEmpty(orderType))
            {
                ShowErrorInfo("参数[ordertype]的值无效！");
            }
            if (String.IsNullOrEmpty(totalFee))
            {
                ShowErrorInfo("参数[totalFee]的值无效！");
            }

            // Enum ToString("d") gives the member's numeric value as text, so ordertype must be
            // that number, not the member name. Only wallet top-up and product order pass.
            if (orderType != PayonlineEnums.OrderBizType.WalletCharge.ToString("d") && orderType != PayonlineEnums.OrderBizType.ProductOrder.ToString("d"))
            {
                ShowErrorInfo("参数[ordertype]的值无效！");
            }

            // 商品订单的金额取自商城订单本身，不取客户端传入的值
            if (orderType == PayonlineEnums.OrderBizType.ProductOrder.ToString("d"))
            {
                // For a product order, bizno selects the shop order, and its Order_Charges
                // replaces total_fee with two decimals, e.g. 12.5 becomes "12.50". For a wallet
                // top-up the query value stays.
                totalFee = new PRINENOR.Modules.Shop.Core.Business.Sale.Order().GetEntity(bizNo, false).Order_Charges.ToString("F2");
            }

            try
            {
                // Parse failures and values of zero or below both land in the catch, so "abc", "0"
                // and "-1" all end with the same message.
                Decimal totalFeeValue = Decimal.Parse(totalFee);

                if (totalFeeValue <= 0)
                {
                    throw new Exception("totalFee的值不能为小于或等于0的数字！");
                }
            }
            catch
            {
                ShowErrorInfo("参数[totalFee]的值无效！");
            }

            MemberBasicInfo memberInfo = null;

            try
            {
                // If ShowErrorInfo ends the response inside this try, the ThreadAbortException is
                // taken by the empty handler below rather than reported as a read error. The
                // runtime raises it again after that handler, so the request still stops.
                memberInfo = Member.GetEntity(memberID);
                if (memberInfo == null || String.IsNullOrEmpty(memberInfo.MemberID))
                {
                    ShowErrorInfo("ID为 " + memberID + " 的会员不存在！");
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ShowErrorInfo("读取会员信息时发生异常：" + ex.Message);
            }

            // 在此设置不可篡改的敏感数据，在作业类中以参数形式出现的基础数据不可靠。

            String return_url = String.Empty;
            String notify_url = String.Empty;
            // The GUID is stored as the temporary order's Order_No and sent as out_trade_no, which
            // ties the gateway's reply to this record.
            String out_trade_no = Guid.NewGuid().ToString();
            String subject = String.Empty;
            String total_fee = totalFee;
            String body = String.Empty;

            if (orderType == PayonlineEnums.OrderBizType.WalletCharge.ToString("d"))
            {
                subject = "会员账户充值";
                // The site root is the request URL up to '?' with the raw path removed, which
                // leaves scheme, host and port. For example, a path "/a/order_pay.aspx?x=1" is cut
                // away to leave only what came before "/a". IndexOf("?") must not be -1 here,
                // which holds because ordertype was required in the query.
                return_url = this.Request.Url.ToString().Substring(0, this.Request.Url.ToString().IndexOf("?")).Replace(this.Request.RawUrl.Substring(0, this.Request.RawUrl.ToString().IndexOf("?")), "") + "/plugins/payment/zhifubao/pc/return_url_charge.aspx";
            }
            else if (orderType == PayonlineEnums.OrderBizType.ProductOrder.ToString("d"))
            {
                subject = "商品订单";
                return_url = this.Request.Url.ToString().Substring(0, this.Request.Url.ToString().IndexOf("?")).Replace(this.Request.RawUrl.Substring(0, this.Request.RawUrl.ToString().IndexOf("?")), "") + "/plugins/payment/zhifubao/pc/return_url_shopping.aspx";
            }
            // The notify address is built from the same site root for both order types.
            notify_url = this.Request.Url.ToString().Substring(0, this.Request.Url.ToString().IndexOf("?")).Replace(this.Request.RawUrl.Substring(0, this.Request.RawUrl.ToString().IndexOf("?")), "") + "/plugins/payment/zhifubao/pc/notify_url.aspx";
                            
            // 打开支付宝配置类文件，读取配置值
            Config sdkDataConfig = new Config();

            // 保存临时订单
            try
            {
                PayonlineTempOrderInfo tempOrderInfo = new PayonlineTempOrderInfo();

                tempOrderInfo.Payment_Interface_ID = interfaceCode;
                // Rereads the interface record by the same code before taking its factory code and
                // name.
                interfaceInfo = new PaymentInterface().GetEntity(tempOrderInfo.Payment_Interface_ID);

                String factoryCode = interfaceInfo.Factory_Code;
                PaymentFactory pFactory = new PaymentFactory();
                String factoryName = pFactory.GetEntity(factoryCode).Factory_Name;


                tempOrderInfo.Order_No = out_trade_no;
                tempOrderInfo.Factory_Code = factoryCode;
                tempOrderInfo.Factory_Name = factoryName;
                tempOrderInfo.Payment_Interface_Name = interfaceInfo.Interface_Name;
                // Seller fields come from the SDK config, not from the request.
                tempOrderInfo.Seller_ID = sdkDataConfig.seller_id;
                tempOrderInfo.Seller_Account_No = sdkDataConfig.seller_account_no;
                tempOrderInfo.PaymentPlat_Trade_No = String.Empty;

                tempOrderInfo.Biz_Type = orderType;
                tempOrderInfo.Biz_No = bizNo;
                tempOrderInfo.CardNo = memberInfo.CardNo;
                tempOrderInfo.MemberID = memberInfo.MemberID;
                tempOrderInfo.Member_Name = memberInfo.MemberName;
                tempOrderInfo.MobileNo = memberInfo.MobileNo;
                // total_fee has already parsed as a positive decimal, so this parse succeeds on
                // any input that reached here.
                tempOrderInfo.Order_Charges = Decimal.Parse(total_fee);

                tempOrderInfo.Product_Desc = subject;
                // New records start unpaid, with no pay date, zero attempts and no failure reason.
                tempOrderInfo.IsPayed = PayonlineEnums.OrderIsPayed.No.ToString("d");
                tempOrderInfo.Last_Pay_Date = DateHelper.NULL_DATE;
                tempOrderInfo.Order_Create_Date = DateTime.Now;
                tempOrderInfo.Pay_Try_Times = 0;
                tempOrderInfo.Failed_Reason = String.Empty;

                tempOrderInfo.BizTransaction_Type = PayonlineEnums.BizTransactionType.Pay_Online.ToString("d");
                                            
                // 商城的属性
                tempOrderInfo.Shop_Code = String.Empty;
                tempOrderInfo.Shop_Name = String.Empty;
                tempOrderInfo.Operator_Code = String.Empty;
                tempOrderInfo.Operator_Name = String.Empty;

                String msg = null;
                // CreateOrder reports failure through its return value and msg, which is shown to
                // the user before the request ends.
                if ( !PRINENOR.Modules.Payonline.Core.Business.Payonline.CreateOrder(tempOrderInfo, out msg) )
                {
                    ShowErrorInfo("创建在线支付订单失败：" + msg);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ShowErrorInfo("创建在线支付订单时发生异常：" + ex.Message);
            }

            /*************请求参数************/
            // payment_type 支付类型
            // out_trade_no 请求号
            // subject 订单名称
            // _input_charset 字符集
            // body 订单描述
            // seller_id 卖家支付宝ID
            // total_fee 总金额
            // return_url 支付结果页
            // notify_url 通知URL

            // 创建发送数据
            SortedDictionary<string, string> sParaTemp = new SortedDictionary<string, string>();

            // SortedDictionary keeps the keys in sorted order, whatever the order of these Add
            // calls.
            sParaTemp.Add("service", sdkDataConfig.service);
            sParaTemp.Add("partner", sdkDataConfig.partner);
            sParaTemp.Add("seller_id", sdkDataConfig.seller_id);

            // input_charset 一定要小写
            sParaTemp.Add("_input_charset", sdkDataConfig.input_charset.ToLower());
            sParaTemp.Add("payment_type", sdkDataConfig.payment_type);
            sParaTemp.Add("notify_url", notify_url);
            sParaTemp.Add("return_url", return_url);
            sParaTemp.Add("anti_phishing_key", sdkDataConfig.anti_phishing_key);
            sParaTemp.Add("exter_invoke_ip", sdkDataConfig.exter_invoke_ip);

            sParaTemp.Add("out_trade_no", out_trade_no);
            sParaTemp.Add("subject", subject);
            // The amount is sent with exactly two decimals, e.g. "5" becomes "5.00".
            sParaTemp.Add("total_fee", Decimal.Parse(total_fee).ToString("F2"));
            sParaTemp.Add("body", body);

            String _logContextName = "PRINENOR.Modules.Plugins.Payment.Zhifubao_PC order_pay.aspx";
            ClassLibrary.LogHelper.Info(_logContextName, "开始发送支付请求……");

            // 构造表单
            Submit submit = new Submit();
            // The returned HTML is written as the whole response body.
            String sHtml = submit.BuildRequest(sParaTemp, "get", "确认", _logContextName);

            // 打印表单
            this.Response.Write(sHtml);
        }

        /// <summary>
        /// Writes the message, a rule and a link back to /mycenter/, then ends the response.
        /// </summary>
        public void ShowErrorInfo(String errorInfo)
        {
            this.Response.Write( errorInfo );
            this.Response.Write("<hr />");
            this.Response.Write("<a href='/mycenter/'>返回首页</a>");
            
            // Response.End raises ThreadAbortException, so nothing after a call to ShowErrorInfo
            // runs in the caller.
            this.Response.End();
        }
    }
}
