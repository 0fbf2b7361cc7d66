/*
 * First step of a wallet charge. The page answers an AJAX member lookup and otherwise prepares
 * WeChat JS-SDK configuration. With act=checkMember it finds a member by card number, or by mobile
 * number when no card number was posted, writes the member ID or an error line, and ends the
 * response. Without act it reads the official account AppID and AppSecret from settings, has JSSDK
 * sign a package for the AllJsApis set, and stores that package as JSON in configString.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Controls;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;
using WeChatJsSdk.SdkCore;

namespace PRINENOR.Modules.MembershopMobile.walletcharge
{
    /// <summary>
    /// 充值第一步：
    /// 序号:1001 APPLY
    /// </summary>
    public partial class wallet_charge_step1 : BasePage_Admin
    {
        /// <summary>
        /// These are filled from settings only on a normal page load; the checkMember call ends the
        /// request before reaching that code.
        /// </summary>
        private string appId = "";
        private string appSecret = "";

        protected string configString = "";

        /// <summary>
        /// 需要签名的全部 JS 接口
        /// </summary>
        private const long AllJsApis = 0x3FFFFFFFFL;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 响应Ajax请求
            // Any non-empty act is treated as an AJAX call. For checkMember the response ends
            // inside the switch.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool ifExportXls = false;
                string resultXls = null;
                switch (act)
                {
                    case "checkMember":
                        String cardNo = Request.Form["cardNo"];
                        String mobileNo = Request.Form["mobileNo"];
                        MemberBasicInfo memberInfo = null;
                        String msg = "";
                        // The card number wins when both values are posted, and the message
                        // matches the key that was searched.
                        if (!string.IsNullOrEmpty(cardNo))
                        {
                            memberInfo = BizComponents.Member.API.Member.GetEntityByCardNo(cardNo);
                            msg = "该会员卡号不存在！";
                        }
                        else
                        {
                            memberInfo = BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNo);
                            msg = "该手机号不存在！";
                        }
                        // A null entity and one with an empty MemberID both count as not found.
                        // The reply is error| followed by the message, otherwise the bare member
                        // ID.
                        if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                        {
                            Response.Write("error|" + msg);
                        }
                        else
                        {
                            Response.Write(memberInfo.MemberID);
                        }
                        // Response.End stops the request, so the code after the switch runs only
                        // for unknown act values.
                        Response.End();
                        break;
                    default:
                        resultXls = "未知的参数值：act=" + act;
                        break;
                }
                // This is reached only from the default case, where resultXls holds the
                // unknown-act message.
                if (ifExportXls) { base.ResponseOk(); }
                else { base.ResponseError(resultXls); }
            }
            #endregion

            //获取微信公众号设置信息
            SettingInfo info = new Setting().GetEntity();

            appId = info.AppID;
            appSecret = info.AppSecret;

            bool debug = false;
            JSSDK jssdk = new JSSDK(appId, appSecret, debug);
            // The long constant is cast to JsApiEnum and passed as the set of APIs to sign.
            JsApiEnum apiList = (JsApiEnum)AllJsApis;
            var config = jssdk.GetSignPackage(apiList);
            var jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            // JavaScriptSerializer turns the sign package into the JSON string kept in
            // configString.
            configString = jss.Serialize(config);
        }
    }
}
