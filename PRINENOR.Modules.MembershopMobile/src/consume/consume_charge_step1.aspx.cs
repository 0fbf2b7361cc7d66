/*
 * Serves the first step of a mobile charge. The act=checkMember callback resolves a member by card
 * number or mobile number and replies with the member ID or an error. A normal request reads the
 * stored AppID and AppSecret from the payment settings and asks the WeChat JS-SDK helper for a
 * signature package covering all APIs. It then serialises that package to JSON in configString for
 * the page script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.Entities.Models;

using WeChatJsSdk.SdkCore;
using System.Web.Script.Serialization;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;

namespace PRINENOR.Modules.MembershopMobile.consume
{
    public class consume_charge_step1 : BasePage_Admin
    {
        protected HtmlForm Form1;
        protected System.Web.UI.WebControls.RadioButtonList rblChargeType;
        protected PRINENOR.Controls.TextBox txtMobileNo;

        //微信公众号配置信息
        private string appId = "";
        private string appSecret = "";
        /// <summary>
        /// JSON of the JS-SDK signature package; protected so the markup can embed it.
        /// </summary>
        protected string configString = "";



        protected void Page_Load(object sender, EventArgs e)
        {
            #region 执行切换

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actResult = false;
                string resultStr = null;
                switch (act)
                {
                    case "checkMember":

                        string cardNo = Request.Form["cardNo"];
                        string mobileNo = Request.Form["mobileNo"];

                        MemberBasicInfo member = null;

                        string errorMessage = "";

                        //如果根据会员号查找会员信息
                        if (!string.IsNullOrEmpty(cardNo))
                        {
                            member = PRINENOR.BizComponents.Member.API.Member.GetEntityByCardNo(cardNo);

                            errorMessage = "该会员卡号不存在！";
                        }
                        else //根据手机号查找会员信息
                        {
                            member = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNo);

                            errorMessage = "该手机号不存在！";
                        }


                        //如果会员信息不存在，报错
                        if (member == null || string.IsNullOrEmpty(member.MemberID))
                        {
                            Response.Write("error|"+errorMessage);
                        }
                        else
                        {
                            // Success replies with the bare member ID and no prefix, so the client
                            // tells the two cases apart by the "error|" prefix.
                            Response.Write(member.MemberID);
                        }
                        // Response.End stops the request here, so checkMember never reaches the
                        // ResponseOk/ResponseError step below.
                        Response.End();

                        break;

                    default:
                        break;
                }

                if (actResult)
                {
                    ResponseOk();
                }
                else
                {
                    // Any act other than checkMember reaches this point with no message, so it is
                    // reported as an unknown act value.
                    if (string.IsNullOrEmpty(resultStr))
                    {
                        resultStr = "未知的参数值：act=" + act;
                    }
                    ResponseError(resultStr);
                }
                return;
            }


	        #endregion
            
            //setting--start
                PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model.SettingInfo model = new Setting().GetEntity();
    
                appId = model.AppID;
                appSecret = model.AppSecret;
                bool isProxy = false;
            //setting-end

            JSSDK jssdk = new JSSDK(appId, appSecret, isProxy);     
      
            JsApiEnum api= JsApiEnum.All;
           
            // JsApiEnum.All asks for a signature package covering every JS-SDK API.
            var package = jssdk.GetSignPackage(api);
            
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            configString = serializer.Serialize(package);           
             
        }


    }
}
