/*
 * Gets the payer's openid through the WeChat Pay JSAPI OAuth step, then forwards the payer to
 * order_pay_jsapi.aspx with that openid and the out_trade_no read from session. Config supplies
 * the credentials for the WxPayContext that the OAuth call uses. The session value must already be
 * set when this page loads.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Weixin.Pay.SDK.Biz;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.SDK;
using Weixin.Pay.SDK;

using PRINENOR.Modules.MyCenter.WebBase;
namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI
{
    public class order_pay_getOpenID : BasePage_Mobile
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //首先从配置文件里获取WeixinPay网站开发凭证信息（APID,key,MCHID等)
            Config config = new Config();
            WxPayContext context = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

            //通过OAuth2.0协议认证获取Deviceinfo,Openid,AccessToken等必要的信息
            JSAPIPay jsapiPay = new JSAPIPay(Page);
            jsapiPay.GetOpenidAndAccessToken(context);

            
            //最终获取到OPENID    
            string openid     = jsapiPay.openid;

            #region [检查Session里的数据库信息]！

            // Without this session value there is no order to pay.
            if (this.Session["WEIXIN_PAY_JSSDK_TEMPORDERINFO"] == null)
            {
                // ShowErrorInfo ends the response, so the session value is never dereferenced
                // below when it is null.
                ShowErrorInfo("Session[\"WEIXIN_PAY_JSSDK_TEMPORDERINFO\"]的值为null！");
            }
            string outTradeNo = Session["WEIXIN_PAY_JSSDK_TEMPORDERINFO"].ToString();

            #endregion
            

            //调退开始支付
            Response.Redirect("order_pay_jsapi.aspx?out_trade_no="+outTradeNo+"&openid="+openid);
             
        }

        /// <summary>
        /// Writes the message, a rule and a link back to the mobile center, then ends the response
        /// so nothing more from the page is sent.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.Write("<hr />");
            Response.Write("<a href='/mycenter/mobile/'>返回</a>");
            Response.End();
        }

        private string logKeyPoint_PageName = "PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI order_pay_getOpenID.aspx";
    }
}
