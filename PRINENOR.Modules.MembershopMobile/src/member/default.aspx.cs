/*
 * Builds a JS-SDK sign package for the page on every request. The app ID and secret come from the
 * saved Setting entity. A JSSDK instance, with debug off, signs for all APIs, and the package is
 * serialized to JSON in the protected configString.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MembershopMobile.member
{
    using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
    using PRINENOR.Modules.MembershopMobile.WebBase;
    using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;
    using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
    using WeChatJsSdk.SdkCore;
    using System.Web.UI;
    using System.Web.Script.Serialization;

    public partial class _default : BasePage_Admin
    {
        private string appId="";
        private string appSecret = "";
        protected string configString = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Settings are read again on every load, postbacks included, so a changed app ID or
            // secret is used from the next request on.
            Setting setting = new Setting();
            SettingInfo Info = setting.GetEntity();
            appId = Info.AppID;
            appSecret = Info.AppSecret;


            bool isDebug = false;
            JSSDK initJS = new JSSDK(appId, appSecret, isDebug);

            JsApiEnum signFlag = JsApiEnum.AllApi;
            SignPackage signPackage = initJS.GetSignPackage(signFlag);

            JavaScriptSerializer ser = new JavaScriptSerializer();
            configString = ser.Serialize(signPackage);

        }
    }
}
