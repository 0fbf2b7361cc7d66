/*
 * Runs the first step of password recovery by mobile number. The act query value selects one of
 * two script calls. sendMobileVfyCode checks the posted number, confirms a member owns it, creates
 * a code and posts it to the configured SMS interface page. checkMobileVfycode checks the number
 * and the code and, on success, stores the number in the session. Each call writes "ok" or an
 * error text and ends the response. A request without act renders the page and registers a script
 * variable holding the page path.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using VAGMemberInfo = PRINENOR.BizComponents.Member.API;
using VAGMemberInfoEntity = PRINENOR.BizComponents.Member.Entities.Models;
using VAGMemberInfoEnum = PRINENOR.BizComponents.Member.Entities.Enums;

namespace PRINENOR.Modules.MyCenter
{
    public class findpwd_step1 : PRINENOR.FX.WebBase.BasePage
    {
        protected HtmlForm Form1;
        protected HtmlGenericControl Div1;
        /// <summary>
        /// The handlers read these inputs through Request.Form under the bare IDs "txtMobileNo" and
        /// "txtMobileVerificationCode", so the posted field names must equal those IDs.
        /// </summary>
        protected TextBox txtMobileNo;
        protected RequiredFieldValidator RequiredFieldValidator4;
        protected RegularExpressionValidator RegularExpressionValidator2;
        protected TextBox txtMobileVerificationCode;
        protected ValidationSummary ValidationSummary1;

        #region 页面初始化事件
        protected void Page_Load(object sender, EventArgs e)
        {
            //检查系统设置是否允许注册
            try
            {
                // This gate runs before the act dispatch, so it blocks both the script calls and
                // normal rendering when member registration is disabled. An exception while
                // reading the setting is swallowed by the empty catch, and the page then carries
                // on as if the setting were enabled.
                if (!this.SystemConfig.BizConfigInfo.Member_Reg_Enabled)
                {
                    Response.Write("会员注册功能已关闭！");
                    Response.End();
                }
            }
            catch
            { }
            //请求控制
            string act = Request.QueryString["act"];
            // Any non-empty act turns the request into a plain-text reply: "ok" on success,
            // otherwise an error text. Execution returns before the page script is registered.
            if (!string.IsNullOrEmpty(act))
            {
                bool isReady = false;
                string errorInfo = null;
                switch (act)
                {
                    case "sendMobileVfyCode":
                        {
                            isReady = SendMobileVfyCode(out errorInfo);
                        }
                        break;
                    case "checkMobileVfycode":
                        {
                            isReady = CheckMobileVfycode(out errorInfo);
                        }
                        break;
                }
                // An act that matches neither case leaves isReady false and errorInfo null, so the
                // reply names the value; for act=foo it ends in "act=foo". A handler that fails
                // with an empty message gets the same fallback text.
                if (isReady)
                {
                    Response.Write("ok");
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    Response.Write(errorInfo);
                    Response.End();
                }

                return;
            }

            //脚本
            string scriptText = "var pageName='" + Request.CurrentExecutionFilePath + "';";
            // A fresh GUID is used as the script key, so every render registers a new block
            // defining pageName as the current path.
            Page.ClientScript.RegisterStartupScript(this.GetType(), Guid.NewGuid().ToString(), scriptText, true);
        }
        #endregion

        #region 事件处理函数
        /// <summary>
        /// 发送手机验证码
        /// </summary>
        /// <param name="errorInfo">回发：  发送失败时的错误提示信息</param>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;

            //数据赋值及校验
            string mobileNo = null;
            try
            {
                mobileNo = Request.Form["txtMobileNo"];
                //判断手机号是否存在
                if (string.IsNullOrEmpty(mobileNo))
                {
                    // Validation failures carry the "01|" prefix. Messages built from caught
                    // exceptions do not, so the client can tell the two kinds apart.
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }
                else
                {
                    if (!Utils.DataValidator.IsMobile(mobileNo))
                    {
                        errorInfo = "01|手机号格式错误!";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //逻辑校验       
            //查询手机号是否存在于会员信息表中
            VAGMemberInfoEntity.MemberBasicInfo memberInfo = null;
            try
            {
                memberInfo = VAGMemberInfo.Member.GetEntityByMobileNo(mobileNo);
                // A record with an empty MemberID counts as "number not found", the same as a null
                // result.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "01|系统中不存在该手机号.";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            //逻辑处理
            try
            {
                //发送手机验证码
                string outErrorInfo = null;
                //生成验证码
                string vfyCode = PRINENOR.Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();
                //发送验证码
                string smsInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                // The configured SMS interface record supplies a page path. That path is joined to
                // this site's base address below, so it must be relative to the site root.
                string interfaceUrl = new Membershop.Core.Business.SMS.SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL;
                string _url = Request.Url.ToString().Replace(Request.RawUrl, "");
                interfaceUrl = _url + interfaceUrl;
                Dictionary<string, string> postParams = new Dictionary<string, string>();
                postParams.Add("biztype", "5");
                postParams.Add("mobileno", mobileNo);
                postParams.Add("vfycode", vfyCode);
                // The code is delivered by posting a form to the SMS interface page. On failure,
                // its error text is returned to the caller unchanged.
                if (!PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(interfaceUrl, postParams, out outErrorInfo))
                {
                    errorInfo = outErrorInfo;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 核对手机验证码
        /// </summary>
        /// <param name="errorInfo">回发：  出错时的错误提示信息</param>
        private bool CheckMobileVfycode(out string errorInfo)
        {
            errorInfo = string.Empty;

            //赋值及校验
            string mobileNo = null;
            string mobileVfyCode = null;
            try
            {
                mobileNo = Request.Form["txtMobileNo"];
                mobileVfyCode = Request.Form["txtMobileVerificationCode"];

                //手机号必填
                if (string.IsNullOrEmpty(mobileNo))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }
                else
                {
                    if (!Utils.DataValidator.IsMobile(mobileNo))
                    {
                        errorInfo = "01|手机号格式错误!";
                        return false;
                    }
                }
                //短信验证码
                if (string.IsNullOrEmpty(mobileVfyCode))
                {
                    errorInfo = "01|短信验证码不能为空!";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //验证手机验证码
                string outError = null;
                // The code is checked under the MEMBER_FINDPASSWORD business type for this number.
                // The detailed outError is dropped, and the caller always sees the same fixed
                // message.
                if (!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCode(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.MEMBER_FINDPASSWORD, mobileNo, mobileVfyCode, out outError))
                {
                    errorInfo = "01|短信验证码无效！";
                    return false;
                }
                // The number is written to the session only after the code check passes, so
                // FindPwd_VerifiedMobileNo only ever holds a number whose code was accepted.
                Session["FindPwd_VerifiedMobileNo"] = mobileNo;

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
