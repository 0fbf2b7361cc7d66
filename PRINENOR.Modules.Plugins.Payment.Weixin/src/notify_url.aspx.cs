/*
 * Handles the asynchronous payment notice that WeChat Pay posts to this page. It reads the raw XML
 * body, parses it and checks its signature, then queries the order again through OrderQuery.Run
 * before touching local data. When the query reports success, it skips orders already paid and
 * passes the amount, payer and payment interface details of the others to Payonline.OrderPay.
 * Every outcome is answered with return_code and return_msg XML, written to the response and
 * followed by Response.End, and every step is logged through LogHelper.
 */
using System;
using System.IO;
using System.Text;
using PRINENOR.FX.WebBase;

using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.SDK;
using Weixin.Pay.SDK;
using Weixin.Pay.SDK.Entities;
using Weixin.Pay.SDK.Biz;
using PRINENOR.Modules.Payonline.Core.Business;
using System.Globalization;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_
{
    public partial class notify_url : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //记录日志的方法名
            string logMoudleName = "PRINENOR.Modules.Plugins.Payment.Weixin notify_url.aspx Page_Load(...)";

            Config config = new Config();
            // The same context, built from one Config, is used both for the signature check and
            // for the order query.
            WxPayContext _wxStrongPayContext = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

            //获取异步通知数据包（微信POST的xml数据包）
            Stream requestStream = base.Request.InputStream;
            int bytesRead = 0;
            Byte[] buffer = new Byte[1024];
            StringBuilder requestXmlData = new StringBuilder();
            // A single Decoder handles the whole body, so a multi-byte UTF-8 character split
            // across two 1024-byte reads is kept and completed on the next read. charBuffer is
            // sized with GetMaxCharCount(1024), so one chunk always fits.
            Decoder utf8Decoder = Encoding.UTF8.GetDecoder();
            char[] charBuffer = new char[Encoding.UTF8.GetMaxCharCount(1024)];
            while ((bytesRead = requestStream.Read(buffer, 0, 1024)) > 0)
                requestXmlData.Append(charBuffer, 0, utf8Decoder.GetChars(buffer, 0, bytesRead, charBuffer, 0));
            requestStream.Flush();
            requestStream.Close();
            requestStream.Dispose();
            LogHelper.Info(logMoudleName, "Receive data from WeChat : " + requestXmlData.ToString());
            //转换数据格式并验证签名
            WxPayData data = new WxPayData();
            try
            {
                // Only WxPayException is caught here; any other exception type propagates out of
                // Page_Load.
                data.FromXml(requestXmlData.ToString());
            }
            catch (WxPayException ex)  //若签名错误，则立即返回结果给微信支付后台
            {
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", ex.Message);
                LogHelper.Error(logMoudleName, " data.FromXml() error : " + res.ToXml());
                Response.Write(res.ToXml());
                // In ASP.NET, Response.End stops the request by raising ThreadAbortException, so
                // the return after it is not reached in normal operation.
                Response.End();
                return;
            }
            //验签
            if (!data.CheckSign(_wxStrongPayContext))
            {
                // The signature is checked against the context built above, and a mismatch replies
                // FAIL before any query or database work.
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", "签名无效！");
                LogHelper.Error(logMoudleName, "Sign check error : " + res.ToXml());
                Response.Write(res.ToXml());
                Response.End();
                return;
            }
            // The order query below needs transaction_id, so a notice without it is answered with
            // FAIL.
            if (!data.IsSet("transaction_id"))
            {
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", "支付结果中微信订单号不存在");
                LogHelper.Error(logMoudleName, "The Pay result is error : " + res.ToXml());
                Response.Write(res.ToXml());
                Response.End();
            }

            // Values from the notice only drive the order query and the choice of payment
            // interface; the order number used locally comes from the query result.
            string transaction_id = data.GetValue("transaction_id").ToString();

            string out_trade_no = data.GetValue("out_trade_no").ToString();

            string tradeType = data.GetValue("trade_type").ToString();





            #region 记录交易成功参数（日志）
            // The log text builds up across the steps and is written once, with the final
            // processing result.
            StringBuilder notifyDataSbLog = new StringBuilder();
            notifyDataSbLog.AppendLine("返回参数:");
            notifyDataSbLog.AppendLine("==========================");
            notifyDataSbLog.AppendLine("transaction_id:" + transaction_id);
            notifyDataSbLog.AppendLine("out_trade_no:" + out_trade_no);
            notifyDataSbLog.AppendLine("tradeType:" + tradeType);
            #endregion

            #region 订单查询


            notifyDataSbLog.AppendLine("订单处理:");
            notifyDataSbLog.AppendLine("==========================");

            string attach = null;//附加数据
            string queriedOutTradeNo = null;
            string weichat_trade_no = null;
            string trade_no = null;

            string result_code = null;
            string err_code = null;
            string err_code_des = null;
            string openid = null;
            string cash_fee = null;
            string return_code = null;


            // The ref variables all start as null and are read afterwards, so the values used
            // below are the ones Run assigns; false from Run sends a FAIL reply.
            bool re = OrderQuery.Run(_wxStrongPayContext, transaction_id, out_trade_no, ref attach, ref queriedOutTradeNo, ref weichat_trade_no, ref trade_no, ref result_code, ref err_code_des, ref return_code, ref openid, ref err_code, ref cash_fee);

            if (!re)
            {
                WxPayData res = new WxPayData();
                res.SetValue("return_code", "FAIL");
                res.SetValue("return_msg", "订单查询失败");
                LogHelper.Error(logMoudleName, "Order query failure : " + res.ToXml());
                Response.Write(res.ToXml());
                Response.End();
            }
            else
            {
                LogHelper.Info(logMoudleName, "order query success.");

                #region 处理本地系统业务数据begin
                string outTradeNo = queriedOutTradeNo;
                // Local processing runs only when result_code is "1" and return_code is "SUCCESS";
                // any other pair replies FAIL with err_code_des as the message.
                if (result_code == "1" && return_code == "SUCCESS")
                {
                    try
                    {

                        #region 检查该外部交易号是否已经支付过
                        // An order already marked paid is only logged and still gets the SUCCESS
                        // reply below, so a repeated notice for it does not reach OrderPay again.
                        if (PRINENOR.Modules.Payonline.Core.Business.Payonline.CheckOrder_IsPayed(outTradeNo))
                        {
                            notifyDataSbLog.AppendLine("处理结果:检测到该订单已经支付过！");
                            LogHelper.Info(logMoudleName, notifyDataSbLog.ToString());
                        }
                        else
                        {

                            #region 落地付款人信息
                            string buyer_id = openid;//买家编号
                            string buyer_account_no = openid;//买家账号
                            string notify_id = "";//通知校验ID
                            string notify_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);//通知时间
                            string notify_type = "";//通知类型

                            #endregion

                            #region 本地系统订单处理
                            // cash_fee is divided by 100 and formatted with two decimals, so
                            // "1234" becomes "12.34". A null cash_fee converts to 0 and gives
                            // "0.00". Both the parse and the format use the current culture.
                            string real_pay_amount = (Convert.ToDecimal(cash_fee) / 100).ToString("F2");//实付金额
                            string trade_trade_no = trade_no;

                            #endregion

                            #region 把一次通知中所有需要用到的信息放到一个字典中，传入Payonline.OrderPay()
                            string payedAmount = real_pay_amount;

                            // The keys are named after the payment record columns and carry payer
                            // and notify data into OrderPay.
                            System.Collections.Generic.Dictionary<string, object> paymentPlatInfo = new System.Collections.Generic.Dictionary<string, object>();
                            paymentPlatInfo.Add("Buyer_ID", buyer_id);
                            paymentPlatInfo.Add("Buyer_Account_No", buyer_account_no);
                            paymentPlatInfo.Add("Notify_ID", notify_id);
                            paymentPlatInfo.Add("Notify_Time", notify_time);
                            paymentPlatInfo.Add("Notify_Type", notify_type);


                            //支付方式
                            string payment_Interface_ID = null;
                            // Maps trade_type to an interface id, a pay type value and its display
                            // text. JSAPI and APP both use the Weixin_H5 pay type but keep
                            // separate interface ids. Any other trade type leaves the id null and
                            // both type strings empty.
                            string payment_Interface_Type = "";
                            string payment_Interface_Type_Name = "";
                            if (tradeType == "NATIVE")//微信扫码支付
                            {
                                payment_Interface_ID = "weixin_NATIVE";
                                payment_Interface_Type = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_NATIVE.ToString("d");
                                payment_Interface_Type_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_NATIVE.ToString("d"));
                            }
                            else if (tradeType == "MICROPAY")
                            {
                                payment_Interface_ID = "weixin_MICROPAY";
                                payment_Interface_Type = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_MICROPAY.ToString("d");
                                payment_Interface_Type_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_MICROPAY.ToString("d"));
                            }
                            else if (tradeType == "JSAPI")
                            {
                                payment_Interface_ID = "weixin_JSAPI";
                                payment_Interface_Type = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_H5.ToString("d");
                                payment_Interface_Type_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_H5.ToString("d"));
                            }
                            else if (tradeType == "APP")
                            {
                                payment_Interface_ID = "weixin_APP";
                                payment_Interface_Type = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_H5.ToString("d");
                                payment_Interface_Type_Name = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayTypeConverter.Convert_Value_ToText(PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Weixin_H5.ToString("d"));
                            }

                            //本地系统订单处理结果
                            string localSystem_ProcessFailedReason = null;
                            // OrderPay reports its own failures through the false result and the
                            // reason text. Both outcomes are only logged, and the platform
                            // receives SUCCESS either way.
                            if (PRINENOR.Modules.Payonline.Core.Business.Payonline.OrderPay(outTradeNo, transaction_id, payment_Interface_ID, payment_Interface_Type, payment_Interface_Type_Name, trade_trade_no, payedAmount, paymentPlatInfo, SystemConfig, out localSystem_ProcessFailedReason))
                            {
                                notifyDataSbLog.AppendLine("处理结果:本地系统订单处理成功！");
                                LogHelper.Info(logMoudleName, notifyDataSbLog.ToString());
                            }
                            else
                            {
                                notifyDataSbLog.AppendLine("处理结果:本地系统订单处理失败，失败原因：" + localSystem_ProcessFailedReason);
                                LogHelper.Info(logMoudleName, notifyDataSbLog.ToString());
                            }
                            #endregion
                        }


                        #endregion
                    }
                    catch (System.Threading.ThreadAbortException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // The ThreadAbortException raised by Response.End is caught on its own
                        // above so that it is not logged and answered as a processing failure; any
                        // other exception replies FAIL and stops the request here.
                        LogHelper.Info(logMoudleName, "处理本地系统业务数据时发生了异常：" + ex.Message);
                        WxPayData errRes = new WxPayData();
                        errRes.SetValue("return_code", "FAIL");
                        errRes.SetValue("return_msg", "本地系统订单处理异常");
                        Response.Write(errRes.ToXml());
                        Response.End();
                        return;
                    }

                    //向微信支付平台返回数据
                    WxPayData res = new WxPayData();
                    // Reached after success, after an already-paid order and after a failed
                    // OrderPay alike; only an exception in the block above changes the reply to
                    // FAIL.
                    res.SetValue("return_code", "SUCCESS");
                    res.SetValue("return_msg", "OK");
                    Response.Write(res.ToXml());
                    Response.End();
                }
                else
                {
                    WxPayData res = new WxPayData();
                    res.SetValue("return_code", "FAIL");
                    res.SetValue("return_msg", err_code_des);
                    LogHelper.Info(logMoudleName, "order query or trade failure : " + res.ToXml());
                    Response.Write(res.ToXml());
                    Response.End();

                }
                #endregion
            }
            #endregion
        }
    }
}
