/*
 * Serves the member's own login-password change page in two modes, chosen by the act query
 * parameter. When act is present, the request is handled as a command. ChangePassword reads the
 * three posted password fields, checks them and passes them to Member.UpdatePasswordBySelf, and
 * the outcome goes back through ResponseOk or ResponseError without loading any page data. When
 * act is absent, the first non-postback load reads the current member and its level name into the
 * public fields.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.mainbiz
{
    /// <summary>
    /// 会员修改个人登录密码
    /// </summary>
    public partial class change_password : BasePage_Edit
    {
        #region -- 公共字段 --

        /// <summary>
        /// 会员基本信息
        /// </summary>
        public MemberBasicInfo memberInfo;
        /// <summary>
        /// Display name of the member's level; it falls back to a fixed placeholder text when the
        /// lookup throws.
        /// </summary>
        public string memberLevelName;
        #endregion

        #region -- 私有字段 --
        /// <summary>
        /// Copied from the base page's MemberID on first load only; ChangePassword reads MemberID
        /// directly instead of this field.
        /// </summary>
        private string memberID;
        #endregion

        #region -- Private Methods --

        /// <summary>
        /// Page load event handler
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes the match case-insensitive, so act=ChangePwd also reaches the
                // changepwd branch.
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "changepwd":
                        result = this.ChangePassword(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    // A failed changepwd keeps the message set by ChangePassword. Any other act
                    // value never ran a handler, so its errorInfo, still null, is replaced with an
                    // unknown-parameter message.
                    if (act != "changepwd")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }

                // Command requests stop here, so the member lookup below runs only for normal page
                // views.
                return;
            }

            if (!this.Page.IsPostBack)
            {
                this.memberID = this.MemberID;
                if (!string.IsNullOrEmpty(this.memberID))
                {
                    Member objBusiness = new Member();
                    this.memberInfo = objBusiness.GetEntity(this.memberID);
                    if (memberInfo == null || string.IsNullOrEmpty(this.memberInfo.MemberID))
                    {
                        this.Response.Write("ID为 " + this.memberID + " 的会员不存在！");
                        // Response.End ends the request, so the level lookup below is not reached
                        // for a missing member.
                        this.Response.End();
                    }

                    try
                    {
                        // Any exception here is swallowed and replaced by the placeholder text,
                        // including the null dereference that follows when the level entity comes
                        // back null.
                        this.memberLevelName = new MemberLevelDict().GetEntity(this.memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        this.memberLevelName = "会员级别未知……";
                    }
                }
            }
        }

        private bool ChangePassword(out string errorInfo)
        {
            errorInfo = string.Empty;
            string oldPassword = null;
            string newPassword = null;
            string newPasswordConfirm = null;

            #region -- 提交数据后页面数据赋值以及简单校验 --

            Member objBusiness = new Member();

            try
            {
                oldPassword = this.Request.Form["txtOldPassword"];
                newPassword = this.Request.Form["txtNewPassword"];
                newPasswordConfirm = this.Request.Form["txtNewPasswordConfirm"];

                // Validation stops at the first failure. Its messages carry a "01|" prefix, which
                // the exception messages in the catch blocks do not have.
                if (string.IsNullOrEmpty(newPassword))
                {
                    errorInfo = "01|新密码不能为空!";
                    return false;
                }
                // A five-character password such as abc12 passes the empty check and is rejected
                // here with the length message.
                if (newPassword.Length < 6)
                {
                    errorInfo = "01|新密码长度不能少于6位!";
                    return false;
                }
                if (newPassword != newPasswordConfirm)
                {
                    errorInfo = "01|两次输入的新密码不一致!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region -- 执行业务处理 --

            try
            {
                string extInfo = null;
                // The old password is not checked on this page; it goes straight to
                // UpdatePasswordBySelf together with the new one. On failure, that call's extInfo
                // text becomes the error returned to the client.
                bool result = objBusiness.UpdatePasswordBySelf(this.MemberID, oldPassword, newPassword, out extInfo);
                if (result)
                {
                    return true;
                }

                errorInfo = extInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }
        #endregion
    }
}
