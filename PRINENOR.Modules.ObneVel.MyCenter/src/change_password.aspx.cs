/*
 * Code-behind for the member's change-password page. A request carrying an act query value is
 * handled as a command: act=changepwd runs ChangePassword, and the page answers through the base
 * class's ResponseOk or ResponseError, skipping normal loading. Otherwise, on first load, it
 * fetches the logged-in member and the member's level name into public fields for the page.
 * ChangePassword validates the posted fields and then hands the change, along with the old
 * password, to Member.UpdatePasswordBySelf.
 */
namespace PRINENOR.Modules.ObneVel.MyCenter
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;


    using PRINENOR.Utils;
    using PRINENOR.FX.Core;
    using PRINENOR.FX.Core.Config;

    using PRINENOR.Modules.ObneVel.Core;
    using PRINENOR.Modules.ObneVel.Core.Model;
    using PRINENOR.Modules.ObneVel.Core.Config;
    using PRINENOR.Modules.ObneVel.Core.Business;
    using PRINENOR.Modules.ObneVel.Core.Business.Basic;

    public partial class change_password : PRINENOR.Modules.ObneVel.MyCenter.WebBase.BasePage_Edit
    {

        #region 新增一个编辑实体

        public MemberBasicInfo memberInfo;
        public string memberLevelName;

        private string memberID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //处理调用接口
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes the act match case-insensitive, so ChangePwd and CHANGEPWD
                // reach the same case.
                act = act.ToLower();

                bool result = false;
                String errorInfo = null;
                switch (act)
                {
                    case "changepwd":        //修改当前账户登录密码
                        result = ChangePassword(out errorInfo);
                        break;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }
                // An unknown act leaves result false, so it is answered as an error carrying the
                // unknown-value message.
                if (result)
                {
                    base.ResponseOk();
                }
                else
                {
                    base.ResponseError(errorInfo);
                }
                // Returning here stops command requests from also running the member lookup below.
                return;
            }

            if (!Page.IsPostBack)
            {
                memberID = this.MemberID;
                if (!string.IsNullOrEmpty(memberID))
                {
                    Member myMember = new Member();
                    memberInfo = myMember.GetEntity(memberID);
                    // Response.End stops the request, so the level lookup below never runs for a
                    // missing member.
                    if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("ID为 " + memberID + " 的会员不存在！");
                        Response.End();
                    }

                    try
                    {
                        // Any failure here, including a null level entity, falls back to a
                        // placeholder level name instead of breaking the page.
                        memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch (Exception)
                    {
                        memberLevelName = "会员级别未知……";
                    }
                }
            }

        }

        /// <summary>
        /// 更改登录账号的密码
        /// </summary>
        /// <param name="errorInfo">如果发生错误，则返回错误提示信息</param>
        /// <returns>成功返回true，失败返回false</returns>
        private bool ChangePassword(out String errorInfo)
        {
            errorInfo = string.Empty;

            string oldPassword = null;
            string newPassword = null;
            string cfmPassword = null;

            Member bllMember = new Member();
            try
            {
                oldPassword = Request.Form["txtOldPassword"];   //旧密码
                newPassword = Request.Form["txtNewPassword"];   //新密码
                cfmPassword = Request.Form["txtNewPasswordConfirm"];    //确认密码

                // Checks run in the order empty, length, confirmation, and the first failure wins.
                // These messages carry an '01|' prefix, unlike the exception messages below.
                // Example: '12345' fails the length rule before the confirmation is compared.
                if (string.IsNullOrEmpty(newPassword))
                {
                    errorInfo = "01|新密码不能为空!";
                    return false;
                }

                if (newPassword.Length < 6)
                {
                    errorInfo = "01|新密码长度不能少于6位!";
                    return false;
                }

                // Plain string comparison, so it is case-sensitive; a null confirmation never
                // equals a non-empty new password.
                if (newPassword != cfmPassword)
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

            try
            {
                string localErrInfo = null;
                // The old password is not checked on this page. Verifying it and storing the new
                // one are left to UpdatePasswordBySelf, whose error text is passed through
                // unchanged.
                bool result = bllMember.UpdatePasswordBySelf(this.MemberID, oldPassword, newPassword, out localErrInfo);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = localErrInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

    }
}
