// Stand-in for Weixin.Pay.SDK.Biz: the business calls of the WeChat Pay API that the plugins make (order query, refund,
// micropay, JSAPI and native unified order), each through WxPayAPI.Request against the gateway in the settings.
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.UI;
using Weixin.Pay.SDK.APIs;
using Weixin.Pay.SDK.Entities;

namespace Weixin.Pay.SDK.Biz
{
    internal static class Ok
    {
        public static bool Success(WxPayData r)
        {
            return r.IsSet("return_code") && r.GetValue("return_code").ToString() == "SUCCESS"
                && r.IsSet("result_code") && r.GetValue("result_code").ToString() == "SUCCESS";
        }

        public static string Text(WxPayData r, string key) { return r.IsSet(key) ? r.GetValue(key).ToString() : ""; }

        public static string Error(WxPayData r)
        {
            if (Text(r, "return_code") != "SUCCESS") return Text(r, "return_msg");
            return Text(r, "err_code_des") != "" ? Text(r, "err_code_des") : Text(r, "err_code");
        }
    }

    /// <summary>订单查询</summary>
    public class OrderQuery
    {
        /// <summary>
        /// Queries by transaction_id (else out_trade_no). status is "1" when the query itself succeeded, else "0";
        /// trade_state is the order's state (SUCCESS when paid); mchId is the seller (the merchant the order was paid to).
        /// </summary>
        public static bool Run(WxPayContext context, string transaction_id, string out_trade_no,
            ref string transactionId, ref string outTradeNo, ref string timeEnd, ref string mchId,
            ref string status, ref string message, ref string tradeState, ref string openid, ref string attach, ref string totalFee)
        {
            WxPayData data = new WxPayData();
            if (!string.IsNullOrEmpty(transaction_id)) data.SetValue("transaction_id", transaction_id);
            else if (!string.IsNullOrEmpty(out_trade_no)) data.SetValue("out_trade_no", out_trade_no);
            else
            {
                message = "订单查询接口中，out_trade_no、transaction_id至少填一个！";
                status = "0";
                return false;
            }
            WxPayData r = WxPayAPI.Request(context, "/pay/orderquery", data, new string[0]);
            bool ok = Ok.Success(r);
            status = ok ? "1" : "0";
            message = ok ? Ok.Text(r, "trade_state_desc") : Ok.Error(r);
            if (!ok) return false;
            transactionId = Ok.Text(r, "transaction_id");
            outTradeNo = Ok.Text(r, "out_trade_no");
            timeEnd = Ok.Text(r, "time_end");
            mchId = Ok.Text(r, "mch_id");
            tradeState = Ok.Text(r, "trade_state");
            openid = Ok.Text(r, "openid");
            attach = Ok.Text(r, "attach");
            totalFee = Ok.Text(r, "total_fee");
            return true;
        }
    }

    /// <summary>申请退款</summary>
    public class Refund
    {
        public static bool Run(WxPayContext context, string out_refund_no, string transaction_id, string out_trade_no,
            string total_fee, string refund_fee, ref string refund_id, ref string errMsg)
        {
            WxPayData data = new WxPayData();
            if (!string.IsNullOrEmpty(transaction_id)) data.SetValue("transaction_id", transaction_id);
            else data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("out_refund_no", out_refund_no);
            data.SetValue("total_fee", total_fee);
            data.SetValue("refund_fee", refund_fee);
            data.SetValue("op_user_id", context.MCHID);
            WxPayData r = WxPayAPI.Request(context, "/secapi/pay/refund", data, new[] { "out_refund_no", "total_fee", "refund_fee" });
            if (!Ok.Success(r))
            {
                errMsg = Ok.Error(r);
                return false;
            }
            refund_id = Ok.Text(r, "refund_id");
            return true;
        }
    }

    /// <summary>刷卡支付：提交后用户支付中时查询订单，仍未支付则撤销</summary>
    public class MicroPay
    {
        public static int QueryTimes = 3;
        public static int QueryIntervalMs = 500;

        public static bool Run(WxPayContext context, string out_trade_no, string body, string total_fee, string auth_code,
            ref string transaction_id, ref string openid, ref string errorMsg)
        {
            WxPayData data = new WxPayData();
            data.SetValue("auth_code", auth_code);
            data.SetValue("body", body);
            data.SetValue("total_fee", total_fee);
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("spbill_create_ip", "127.0.0.1");
            WxPayData r = WxPayAPI.Request(context, "/pay/micropay", data, new[] { "auth_code", "body", "total_fee", "out_trade_no" });
            if (Ok.Success(r))
            {
                transaction_id = Ok.Text(r, "transaction_id");
                openid = Ok.Text(r, "openid");
                return true;
            }
            string errCode = Ok.Text(r, "err_code");
            if (Ok.Text(r, "return_code") != "SUCCESS" || (errCode != "USERPAYING" && errCode != "SYSTEMERROR"))
            {
                errorMsg = Ok.Error(r);
                return false;
            }
            for (int i = 0; i < QueryTimes; i++)
            {
                Thread.Sleep(QueryIntervalMs);
                string tid = null, otn = null, te = null, bt = null, st = null, msg = null, ts = null, oid = null, at = null, tf = null;
                if (OrderQuery.Run(context, null, out_trade_no, ref tid, ref otn, ref te, ref bt, ref st, ref msg, ref ts, ref oid, ref at, ref tf) && ts == "SUCCESS")
                {
                    transaction_id = tid;
                    openid = oid;
                    return true;
                }
            }
            WxPayData reverse = new WxPayData();
            reverse.SetValue("out_trade_no", out_trade_no);
            WxPayAPI.Request(context, "/secapi/pay/reverse", reverse, new[] { "out_trade_no" });
            errorMsg = "用户未完成支付，订单已撤销（" + Ok.Error(r) + "）";
            return false;
        }
    }

    /// <summary>扫码支付（模式二）：统一下单得到 code_url</summary>
    public class NativePay
    {
        public static bool GetPayUrl(WxPayContext context, string subject, string body, string show_url, int total_fee, string attach,
            string out_trade_no, string notify_url, ref string prepay_id, ref string code_url, ref string time_expire)
        {
            WxPayData data = new WxPayData();
            data.SetValue("body", string.IsNullOrEmpty(body) ? subject : body);
            data.SetValue("attach", attach);
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("total_fee", total_fee.ToString());
            time_expire = DateTime.Now.AddMinutes(10).ToString("yyyyMMddHHmmss");
            data.SetValue("time_start", DateTime.Now.ToString("yyyyMMddHHmmss"));
            data.SetValue("time_expire", time_expire);
            data.SetValue("notify_url", notify_url);
            data.SetValue("trade_type", "NATIVE");
            data.SetValue("product_id", out_trade_no);
            data.SetValue("spbill_create_ip", "127.0.0.1");
            WxPayData r = WxPayAPI.Request(context, "/pay/unifiedorder", data, new[] { "body", "out_trade_no", "total_fee", "notify_url" });
            if (!Ok.Success(r)) return false;
            prepay_id = Ok.Text(r, "prepay_id");
            code_url = Ok.Text(r, "code_url");
            return true;
        }
    }

    /// <summary>公众号支付：网页授权取 openid，统一下单，生成 JS-SDK 支付参数</summary>
    public class JSAPIPay
    {
        private readonly Page page;
        public string openid;
        public string access_token;
        public string notify_url;
        public WxPayData unifiedOrderResult;

        public JSAPIPay(Page page) { this.page = page; }

        /// <summary>
        /// Without ?code the browser is sent to the authorization address (the gateway's); with ?code the code is exchanged
        /// for the openid at the gateway.
        /// </summary>
        public void GetOpenidAndAccessToken(WxPayContext context)
        {
            string code = page.Request.QueryString["code"];
            if (string.IsNullOrEmpty(code))
            {
                string redirect = page.Request.Url.GetLeftPart(UriPartial.Path);
                string url = context.Gateway + "/connect/oauth2/authorize?appid=" + context.APPID + "&redirect_uri=" + HttpUtility.UrlEncode(redirect)
                    + "&response_type=code&scope=snsapi_base&state=STATE#wechat_redirect";
                page.Response.Redirect(url, true);
                return;
            }
            string json = WxPayAPI.Get(context.Gateway + "/sns/oauth2/access_token?appid=" + context.APPID + "&secret=" + context.APPSECRET
                + "&code=" + HttpUtility.UrlEncode(code) + "&grant_type=authorization_code");
            openid = JsonField(json, "openid");
            access_token = JsonField(json, "access_token");
            if (string.IsNullOrEmpty(openid)) throw new WxPayException("获取openid失败：" + json);
        }

        private static string JsonField(string json, string name)
        {
            Match m = Regex.Match(json, "\"" + name + "\"\\s*:\\s*\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        public WxPayData GetUnifiedOrderResult(WxPayContext context, string out_trade_no, string total_fee, string body, string goods_tag, string attach)
        {
            WxPayData data = new WxPayData();
            data.SetValue("body", body);
            data.SetValue("attach", attach);
            data.SetValue("out_trade_no", out_trade_no);
            data.SetValue("total_fee", total_fee);
            data.SetValue("goods_tag", goods_tag);
            data.SetValue("trade_type", "JSAPI");
            data.SetValue("openid", openid);
            data.SetValue("notify_url", notify_url);
            data.SetValue("spbill_create_ip", "127.0.0.1");
            WxPayData r = WxPayAPI.Request(context, "/pay/unifiedorder", data, new[] { "body", "out_trade_no", "total_fee", "openid", "notify_url" });
            if (!Ok.Success(r) || !r.IsSet("prepay_id")) throw new WxPayException("UnifiedOrder response error!" + Ok.Error(r));
            unifiedOrderResult = r;
            return r;
        }

        /// <summary>JSON for WeixinJSBridge getBrandWCPayRequest, signed with the merchant key.</summary>
        public string GetJsApiParameters(WxPayContext context)
        {
            WxPayData jsApiParam = new WxPayData();
            jsApiParam.SetValue("appId", unifiedOrderResult.GetValue("appid"));
            jsApiParam.SetValue("timeStamp", WxPayAPI.GenerateTimeStamp());
            jsApiParam.SetValue("nonceStr", WxPayAPI.GenerateNonceStr());
            jsApiParam.SetValue("package", "prepay_id=" + unifiedOrderResult.GetValue("prepay_id"));
            jsApiParam.SetValue("signType", "MD5");
            jsApiParam.SetValue("paySign", jsApiParam.MakeSign(context));
            return "{" + string.Join(",", System.Linq.Enumerable.Select(jsApiParam.GetValues(), p => "\"" + p.Key + "\":\"" + p.Value + "\"")) + "}";
        }
    }
}
