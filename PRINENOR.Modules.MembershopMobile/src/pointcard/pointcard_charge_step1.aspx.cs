/*
 * Serves the first step of a point-card charge on the mobile admin. With act=checkMember it looks
 * up a member by posted card number or, failing that, mobile number, and writes back the member ID
 * or an error text. Any other act is answered as an unknown parameter. Without act it reads the
 * WeChat plugin settings and builds a JS-SDK signature package for a fixed set of APIs, which it
 * serializes to JSON in configString for the page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;
using System.Web.Script.Serialization;

namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class pointcard_charge_step1 : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        /// <summary>
        /// appId
        /// </summary>
        private string appId = "";

        /// <summary>
        /// Set from the WeChat plugin settings on each render and passed with appId to the JS-SDK
        /// signer.
        /// </summary>
        private string appSecret = "";

        /// <summary>
        /// JSON form of the signature package; it is protected so the page markup can read it.
        /// </summary>
        protected string configString = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool operateSuccess = false;
                string errorInfo = null;

                switch (act)
                {
                    case "checkMember":
                        {
                            // The card number wins whenever it is non-empty; the mobile number is
                            // used only when no card number is posted.
                            string cardNo = Request.Form["cardNo"];
                            string mobileNo = Request.Form["mobileNo"];

                            BizComponents.Member.Entities.Models.MemberBasicInfo member = null;
                            string tip = "";
                            if (!string.IsNullOrEmpty(cardNo))
                            {
                                member = BizComponents.Member.API.Member.GetEntityByCardNo(cardNo);
                                tip = "该会员卡号不存在！";

                            }
                            else
                            {
                                member = BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNo);
                                tip = "该手机号不存在！";
                            }
                            
                            // A null result or one with an empty MemberID counts as not found, and
                            // the tip names whichever key was searched.
                            if (member == null || string.IsNullOrEmpty(member.MemberID))
                            {
                                Response.Write("error|" + tip);
                            }
                            else
                            {
                                // Success writes the bare MemberID with no prefix, so a caller
                                // tells the two cases apart by a leading "error|".
                                Response.Write(member.MemberID);
                            }
                            Response.End();
                            return;
                        }
                }

                // Reached only for act values other than checkMember, which returns earlier;
                // operateSuccess and errorInfo never change on this path, so the reply is always
                // the unknown-act error naming the act.
                if (operateSuccess)
                {
                    base.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    base.ResponseError(errorInfo);
                }
                return;
            }

            // Settings are read on every request without act, postbacks included, so the signature
            // is rebuilt each time.
            Plugins.Payment.Weixin_.ClassLibrary.Model.SettingInfo setting = (new Setting()).GetEntity();

            appId = setting.AppID;

            appSecret = setting.AppSecret;

            bool debug = false;
            WeChatJsSdk.SdkCore.JSSDK jssdk = new WeChatJsSdk.SdkCore.JSSDK(appId, appSecret, debug);

            // The APIs are combined into one value with bitwise OR, so the package covers every
            // flag listed; adding an API means adding one more flag here.
            WeChatJsSdk.SdkCore.JsApiEnum jsApiList = WeChatJsSdk.SdkCore.JsApiEnum.OnMenuShareTimeline
                | WeChatJsSdk.SdkCore.JsApiEnum.OnMenuShareAppMessage
                | WeChatJsSdk.SdkCore.JsApiEnum.OnMenuShareQQ
                | WeChatJsSdk.SdkCore.JsApiEnum.OnMenuShareWeibo
                | WeChatJsSdk.SdkCore.JsApiEnum.DownloadVoice
                | WeChatJsSdk.SdkCore.JsApiEnum.UploadVoice
                | WeChatJsSdk.SdkCore.JsApiEnum.ChooseImage
                | WeChatJsSdk.SdkCore.JsApiEnum.PreviewImage
                | WeChatJsSdk.SdkCore.JsApiEnum.UploadImage
                | WeChatJsSdk.SdkCore.JsApiEnum.DownloadImage
                | WeChatJsSdk.SdkCore.JsApiEnum.StartRecord
                | WeChatJsSdk.SdkCore.JsApiEnum.StopRecord
                | WeChatJsSdk.SdkCore.JsApiEnum.OnRecordEnd
                | WeChatJsSdk.SdkCore.JsApiEnum.PlayVoice
                | WeChatJsSdk.SdkCore.JsApiEnum.PauseVoice
                | WeChatJsSdk.SdkCore.JsApiEnum.StopVoice
                | WeChatJsSdk.SdkCore.JsApiEnum.OnVoicePlayEnd
                | WeChatJsSdk.SdkCore.JsApiEnum.GetNetworkType
                | WeChatJsSdk.SdkCore.JsApiEnum.OpenLocation
                | WeChatJsSdk.SdkCore.JsApiEnum.GetLocation
                | WeChatJsSdk.SdkCore.JsApiEnum.HideOptionMenu
                | WeChatJsSdk.SdkCore.JsApiEnum.ShowOptionMenu
                | WeChatJsSdk.SdkCore.JsApiEnum.HideMenuItems
                | WeChatJsSdk.SdkCore.JsApiEnum.ShowMenuItems
                | WeChatJsSdk.SdkCore.JsApiEnum.HideAllNonBaseMenuItem
                | WeChatJsSdk.SdkCore.JsApiEnum.ShowAllNonBaseMenuItem
                | WeChatJsSdk.SdkCore.JsApiEnum.CloseWindow
                | WeChatJsSdk.SdkCore.JsApiEnum.ScanQRCode
                | WeChatJsSdk.SdkCore.JsApiEnum.ChooseWXPay;

            // JavaScriptSerializer turns the sign package into JSON using its public property
            // names.
            var sign = jssdk.GetSignPackage(jsApiList);
            JavaScriptSerializer oSerializer = new JavaScriptSerializer();
            configString = oSerializer.Serialize(sign);
        }
    }
}
