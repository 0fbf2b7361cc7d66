/*
 * Lets a signed-in member move their account to a new mobile number, confirmed by an SMS code sent
 * to that new number and by their password. The page works as two posts selected by act. The
 * sendmobilevfycode post makes a code and posts it, together with the number, to the configured
 * SMS interface page on this site. The update post checks that the new number is free, checks the
 * code against that number and checks the password, and only then does the Member API swap the
 * numbers. Codes for the number are deleted after a successful change, and a plain load only
 * checks that the member record exists.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.MobileVerify;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class change_mobileno : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Member record. It is read on first load to check that it exists, and read again by
        /// Update to get the old number and the operator name.
        /// </summary>
        public MemberBasicInfo memberInfo = null;
        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Any act value makes the request an asynchronous call answered by ResponseOk or
            // ResponseError, and the rest of Page_Load does not run.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "sendmobilevfycode":
                        isSuccess = SendMobileVfyCode(out errorInfo);
                        break;

                    case "update":
                        isSuccess = Update(out errorInfo);
                        break;

                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (isSuccess)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    this.ResponseError(errorInfo);
                    return;
                }
            }

            this.memberID = this.MemberID;

            if (!Page.IsPostBack)
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(this.memberID);

                // A member ID that matches no record ends the request with a message.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("会员信息不存在或已经删除!");
                    Response.End();
                }
            }
        }

        private bool SendMobileVfyCode(out string errorInfo)
        {
            errorInfo = string.Empty;
            string mobileNo = null;
            //校验数据并赋值
            try
            {
                //赋值
                mobileNo = Request.Form["txtNewMobileNo"];
                //校验
                if (String.IsNullOrEmpty(mobileNo))
                {
                    errorInfo = "01|请先填写手机号!";
                    return false;
                }

                // The number comes from the same txtNewMobileNo field that the update post uses,
                // and it must pass DataValidator.IsMobile before any code is made.
                if (!DataValidator.IsMobile(mobileNo))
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

            try
            {
                // A fresh code is made here and handed to the SMS interface page. The same number
                // must later be entered in the update post for the code check to match.
                string vfyCode = MobileVerificationCode.GetNewVerificationCode();  //生成验证码
                string smsInterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;  //获取SMS接口ID
                string postUrl = new PRINENOR.Modules.Membershop.Core.Business.SMS.SMSInterface().GetEntity(smsInterfaceID).Interface_VerificationCodeSendPage_URL; //短信接口参数组合url
                // Removing the path and query from the full request URL leaves the scheme, host
                // and port, which are then put in front of the interface page's path.
                string curServerUrl = Request.Url.ToString().Replace(Request.RawUrl, "");//获取当前域名url
                postUrl = curServerUrl + postUrl; //拼接url

                var postParas = new Dictionary<string, string>();
                postParas.Add("biztype", "2"); //操作类型 1-前台会员找回密码 2-前台会员修改手机号绑定 11-后台会员管理中重置密码 12-后台会员管理中修改手机号绑定
                postParas.Add("mobileno", mobileNo);
                postParas.Add("vfycode", vfyCode);

                string errInfo = null;
                // When the post fails, the interface's error text is passed back as it is.
                if (!SMS.PostToSMSInterface(postUrl, postParas, out errInfo))
                {
                    errorInfo = errInfo;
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

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            //校验数据并赋值
            string newMobileNo = "";
            string oldMobileNo = "";

            string vfyCodeString = null;
            string password = ""; //当前登录人输入的登录密码

            try
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(this.MemberID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The old number is read before anything changes, because UpdateMobileNo needs both
            // the old and the new number.
            oldMobileNo = memberInfo.MobileNo;

            try
            {
                //赋值
                newMobileNo = Request.Form["txtNewMobileNo"];
                vfyCodeString = Request.Form["txtMobileVerificationCode"];
                password = Request.Form["txtPassword"];
                //校验
                if (String.IsNullOrEmpty(newMobileNo))
                {
                    errorInfo = "01|新手机号不能为空!";
                    return false;
                }

                // The code must be present here. The password is not checked for emptiness;
                // CheckPassword decides on it below.
                if (String.IsNullOrEmpty(vfyCodeString))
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


            //执行逻辑验证
            try
            {
                //查会员是否已存在，存在不能修改。
                if (PRINENOR.BizComponents.Member.API.Member.ExistsByMobileNo(newMobileNo))
                {
                    // This runs first, so a number already on another account is rejected before
                    // the code is even checked.
                    errorInfo = "新手机号已在系统中存在，请另换一个！";
                    return false;
                }

                string resultInfo = null;

                //检验短信验证码
                if (!MobileVerificationCode.CheckVerificationCode(MobileVerificationCode.BizType.CHANGE_MOBILENO, newMobileNo,vfyCodeString, out resultInfo))
                {
                    // The code is looked up under the change-mobile business type and the new
                    // number, so a code sent for another purpose or to another number fails.
                    errorInfo = "01|短信验证码无效！";
                    return false;
                }

                string memberID = this.MemberID;
                //检验密码是否正确
                if (!PRINENOR.BizComponents.Member.API.Member.CheckPassword(memberID, password))
                {
                    // The password is checked last, after the number and the code have both
                    // passed.
                    errorInfo = "01|旧密码错误！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }


            //新增数据
            try
            {
                // The change is recorded as made by the member: the operator type is the Member
                // enum value, the operator, shop and business numbers are empty, and the member's
                // name is the operator name.
                string operatorType = ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Member).ToString("d");
                string s_operatorID = string.Empty;
                string operatorName = memberInfo.MemberName;
                DateTime mobileNooperationTime = DateTime.Now;
                string s_shopID = string.Empty;
                string bizNO = string.Empty;
                string resultInfo = null;

                if (PRINENOR.BizComponents.Member.API.Member.UpdateMobileNo(this.MemberID, oldMobileNo, newMobileNo, operatorType, s_operatorID, operatorName, mobileNooperationTime, s_shopID, bizNO, out resultInfo))
                {
                    //删除旧的短信验证码，忽略错误
                    try
                    {
                        // Removing the used codes is best effort. A failure is only logged and the
                        // change still counts as done.
                        MobileVerificationCode.DeleteOldVerificationCodes(MobileVerificationCode.BizType.CHANGE_MOBILENO, newMobileNo);
                    }
                    catch (Exception ex)
                    {
                        this.SystemLogHelper.Error(this.Request.Url.ToString(),"手机号修成功后删除短信验证码失败，验证码类型：2，手机号："
                            +newMobileNo+"，异常信息：" +ex.Message);
                    }
                    return true;
                }
                else
                {
                    // A refusal from the API is returned with its own text unchanged.
                    errorInfo = resultInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }
    }

}
