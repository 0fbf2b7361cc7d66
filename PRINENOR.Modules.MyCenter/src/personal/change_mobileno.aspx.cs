/*
 * Runs the member's change-mobile-number page and its two actions, which are chosen by the act
 * query value. With act=sendmobilevfycode it validates the posted new number and asks the SMS send
 * page to text a fresh code to that number. With act=update it checks the required fields, that
 * the number is free, the SMS code and the account password, and then saves the new number. Both
 * actions reply through ResponseOk or ResponseError and return before the normal page load runs.
 * The code must be requested for the same new number that update later submits, because it is
 * verified against that number under CHANGE_MOBILENO.
 */
using System;
using System.Collections.Generic;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class change_mobileno : BasePage_Edit
    {
        /// <summary>
        /// Filled from the current member on first load, and again inside Update, where its
        /// MemberName becomes the operator name recorded with the change.
        /// </summary>
        public MemberBasicInfo memberInfo;
        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act turns the request into an action call, and lower-casing lets
            // SendMobileVfyCode and sendmobilevfycode reach the same branch.
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();

                bool succeed = false;
                string errorInfo = null;

                switch (actName)
                {
                    case "sendmobilevfycode"://发送手机验证码
                        succeed = this.SendMobileVfyCode(out errorInfo);
                        break;
                    case "update":
                        succeed = this.Update(out errorInfo);
                        break;
                }

                if (succeed)
                {
                    this.ResponseOk();
                }
                else
                {
                    // An act value that matches no case leaves succeed false and errorInfo null,
                    // so the reply names the bad value; for example, act=foo produces the
                    // unknown-parameter message ending in act=foo.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + actName;

                    this.ResponseError(errorInfo);
                }

                // Returning here keeps an action reply from being followed by the normal page load
                // below.
                return;
            }

            memberID = this.MemberID;

            if (!this.Page.IsPostBack)
            {
                memberInfo = Member.GetEntity(memberID);
                // A record with an empty MemberID counts as missing, so the page writes a message
                // and ends the response instead of rendering.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("会员信息不存在或已经删除!");
                    Response.End();
                }

            }
        }

        /// <summary>
        /// 发送手机验证码
        /// </summary>
        /// <param name="errorInfo">用于返回错误信息的引用参数变量</param>
        /// <returns></returns>
        private bool SendMobileVfyCode(out string errorInfo)
        {
            // Every return path sets errorInfo: validation failures carry the 01| prefix, and
            // exception paths carry a plain descriptive message.
            errorInfo = string.Empty;

            string mobileNo = null;
            try
            {
                mobileNo = Request.Form["txtNewMobileNo"];
                if (string.IsNullOrEmpty(mobileNo))
                {
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }
                // The number must be non-empty and pass DataValidator.IsMobile before any code is
                // generated, so a malformed number never reaches the SMS send page.
                if (!Utils.DataValidator.IsMobile(mobileNo))
                {
                    errorInfo = "01|手机号格式错误!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            string errorInfo_Detail = null;
            try
            {
                //取新验证码
                string vfyCode = Modules.MobileVerify.MobileVerificationCode.GetNewVerificationCode();

                //发送短信
                string basePath = Request.Url.ToString().Replace(Request.RawUrl, "");
                string interfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
                Membershop.Core.Business.SMS.SMSInterface smsIF = new Membershop.Core.Business.SMS.SMSInterface();
                // The send-page path comes from the SMS interface record named by SMS_Interface_ID
                // in the business configuration, and any exception while resolving it is reported
                // by the catch below.
                string interface_VerificationCodeSendPage_URL = smsIF.GetEntity(interfaceID).Interface_VerificationCodeSendPage_URL;

                // basePath is the request URL with its raw path and query removed, which leaves
                // only the scheme, host and port. Appending the configured send-page path
                // therefore points the post back at this same site.
                string url = basePath + interface_VerificationCodeSendPage_URL;

                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("biztype", "2");
                // The code goes to the new number typed into the form, not to the number stored on
                // the account.
                dic.Add("mobileno", mobileNo);
                dic.Add("vfycode", vfyCode);

                // On a failed post, the interface's own detail text is passed back unchanged,
                // without the 01| prefix.
                if (!PRINENOR.Modules.MobileVerify.SMS.PostToSMSInterface(url, dic, out errorInfo_Detail))
                {
                    errorInfo = errorInfo_Detail;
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
        /// Reloads the member instead of relying on page state, then checks in order: required
        /// fields, that the new number is not already registered, the SMS code for the new number,
        /// and the password. Member.UpdateMobileNo is called only when all of these pass.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string newMobileNo ="";//新手机号
            string oldMobileNo = "";//旧手机号
            string MobileVerificationCode = null;//新手机号校验码
            string password = "";//旧密码

            try
            {
                memberInfo = Member.GetEntity(base.MemberID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The stored number is captured before any change so that UpdateMobileNo receives both
            // the old and the new value.
            oldMobileNo = memberInfo.MobileNo;

            try
            {
                //获取修改后值
                newMobileNo = Request.Form["txtNewMobileNo"];
                MobileVerificationCode = Request.Form["txtMobileVerificationCode"];
                password = Request.Form["txtPassword"];

                //逻辑校验
                if (string.IsNullOrEmpty(newMobileNo))
                {
                    errorInfo = "01|新手机号不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(MobileVerificationCode))
                {
                    // Only the number and the code are required here; the password field is not
                    // checked for emptiness and goes straight to CheckPassword.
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
                // A number already held by a member is refused before the SMS code or the password
                // is examined.
                if (Member.ExistsByMobileNo(newMobileNo))
                {
                    errorInfo = "新手机号已在系统中存在，请另换一个！";
                    return false;
                }

                string errorInfo_Detail = null;
                if(!PRINENOR.Modules.MobileVerify.MobileVerificationCode.CheckVerificationCode(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.CHANGE_MOBILENO,newMobileNo,MobileVerificationCode,out errorInfo_Detail))
                {
                    // The code is checked against the new number because SendMobileVfyCode sent it
                    // there; the detail text from the check is discarded and a fixed message is
                    // returned.
                    errorInfo = "01|短信验证码无效！";
                    return false;
                }
                string memberID = base.MemberID;
                if (!Member.CheckPassword(memberID, password))
                {
                    errorInfo = "01|旧密码错误！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }

            try
            {
                //更换手机号
                string operatorType = ((int)BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d");
                string operatorCode = string.Empty;
                string operatorName = memberInfo.MemberName;
                DateTime operationDate = DateTime.Now;
                string pointObject="";
                string pointType ="";

                string errorInfo_Detail = null;
                bool succeed = Member.UpdateMobileNo(base.MemberID, oldMobileNo, newMobileNo, operatorType, operatorCode, operatorName, operationDate, pointObject, pointType, out errorInfo_Detail);
                if (succeed)
                {
                    //删除符合标准的旧验证码，新手机号
                    try
                    {
                        // After a successful update, the CHANGE_MOBILENO codes for the new number
                        // are deleted. If the deletion fails, the error is only logged and the
                        // action still reports success, because the number has already been
                        // changed.
                        PRINENOR.Modules.MobileVerify.MobileVerificationCode.DeleteOldVerificationCodes(PRINENOR.Modules.MobileVerify.MobileVerificationCode.BizType.CHANGE_MOBILENO, newMobileNo);
                    }
                    catch (Exception ex)
                    {
                        SystemLogHelper.Error(this.Request.Url.ToString(), "手机号修成功后删除短信验证码失败，验证码类型：2，手机号：" + newMobileNo + "，异常信息：" + ex.Message);
                    }

                    return true;
                }
                // Business failures from UpdateMobileNo are wrapped with the 01| prefix, unlike a
                // failed SMS post in SendMobileVfyCode.
                errorInfo = "01|" + errorInfo_Detail;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
