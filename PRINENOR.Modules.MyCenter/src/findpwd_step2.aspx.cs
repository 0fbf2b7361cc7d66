/*
 * Handles the second step of resetting a member's password by mobile number. A plain GET with a
 * mobileno query value checks that a member has that number and that an unexpired find-password
 * code exists, and writes an error text otherwise. A request with act=setPassword goes to
 * SetPassword instead. SetPassword rechecks the posted number, the code and the session's verified
 * number, updates the password and deletes the old codes, then answers with "ok" or the error
 * text.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.MobileVerify;

namespace PRINENOR.Modules.MyCenter
{
    /// <summary>
    /// 修改会员密码
    /// </summary>
    public partial class findpwd_step2 : PRINENOR.FX.WebBase.BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            // Any non-empty act skips normal page rendering, and Response.End stops the request.
            if (!string.IsNullOrEmpty(act))
            {
                bool isSucceed = false;
                string errorInfo = null;
                switch (act)
                {
                    case "setPassword":
                        isSucceed = SetPassword(out errorInfo);
                        break;

                }
                if (isSucceed)
                {
                    Response.Write("ok");
                    Response.End();
                }
                else
                {
                    // For an unknown act such as act=foo, isSucceed stays false and errorInfo
                    // stays null, so a message quoting the HTML-encoded value replaces it; for
                    // setPassword the text from SetPassword is written as is.
                    if (act != "setPassword")
                    {
                        errorInfo = "未知的参数值：act=" + HttpUtility.HtmlEncode(act);
                    }
                    Response.Write(errorInfo);
                    Response.End();
                }
                return;
            }
            
            if (!Page.IsPostBack)
            {
                string mobileNo = Request.QueryString["mobileno"];

                // Response.End aborts the request here, so the lookup below never gets an empty
                // number.
                if (string.IsNullOrEmpty(mobileNo))
                {
                    Response.Write("参数[mobileno]的值无效！");   
                    Response.End();  
                }

                MemberBasicInfo memberEntity = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNo);
                if (memberEntity == null || string.IsNullOrEmpty(memberEntity.MemberID))
                {
                    Response.Write("参数系统中不存在手机号：" + HttpUtility.HtmlEncode(mobileNo));   
                    Response.End();  
                }
                // This checks only that an unexpired code exists; it does not compare a code
                // value.
                if (!MobileVerificationCode.ExistsValidVerificationCode(MobileVerificationCode.BizType.MEMBER_FINDPASSWORD, mobileNo))
                {
                    Response.Write("验证码已经过期或没有有效的验证码！");
                    Response.End();
                }
            }
        }

        /// <summary>
        /// 设置登录密码
        /// </summary>
        /// <returns></returns>
        bool SetPassword(out string errorInfo)
        {
            // Each stage returns false with errorInfo set; input-check messages carry an "01|"
            // prefix, while lookup and exception messages do not.
            errorInfo = string.Empty;
            MemberBasicInfo memberInfo = null;
            string newPwd = null;
            string newPwdConfirm = null;
            string mobileNo = null;

            #region 赋值及校验
            try
            {
                newPwd = Request.Form["txtPassword"];
                newPwdConfirm = Request.Form["txtPasswordConfirm"];
                mobileNo = Request.Form["hfMobileNo"];

                if (string.IsNullOrEmpty(newPwd))
                {
                    errorInfo = "01|登录密码不能为空!";
                    return false;
                }
                // This is an exact string comparison, so a missing confirm field fails against any
                // non-empty password.
                if (newPwdConfirm != newPwd)
                {
                    errorInfo = "01|两次输入的密码不一致!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 逻辑校验
            try
            {
                // The number comes from the posted hidden field rather than the query string, so
                // it is looked up again here.
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntityByMobileNo(mobileNo);
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "参数系统中不存在手机号：" + HttpUtility.HtmlEncode(mobileNo);  
                    return false;
                }
                // Both conditions must hold: a valid code still exists, and the number stored in
                // session under FindPwd_VerifiedMobileNo equals the posted number. A missing
                // session value is null and fails.
                if (!MobileVerificationCode.ExistsValidVerificationCode(MobileVerificationCode.BizType.MEMBER_FINDPASSWORD, mobileNo)
                    || Session["FindPwd_VerifiedMobileNo"] as string != mobileNo)
                {
                    errorInfo = "验证码已经过期或没有有效的验证码！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "逻辑校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 处理
            try
            {
                string newErrorInfo = null;
                if (!PRINENOR.BizComponents.Member.API.Member.UpdatePasswordBySelf(memberInfo.MemberID, newPwd, out newErrorInfo))
                {
                    errorInfo = newErrorInfo;
                    return false;
                }
                // The password has already changed by this point, so a failure to delete the codes
                // is only logged and the method still returns true.
                try
                {
                    MobileVerificationCode.DeleteOldVerificationCodes(MobileVerificationCode.BizType.MEMBER_FINDPASSWORD, mobileNo);
                }
                catch (Exception ex)
                {
                    SystemLogHelper.Error(Request.Url.ToString(), "密码重置后删除短信验证码失败，验证码类型：5，手机号："
                       + mobileNo + "，异常信息：" + ex.Message);
                }
                return true;
            }
            catch (Exception exc)
            {
                errorInfo = "执行处理时发生异常：" + exc.Message;
                return false;
            }
            #endregion
        }
    }
}
