/*
 * Resets a member's card password when a request arrives with act=save. Page_Load sends the action
 * to Save, which reads the member ID and the two new-password fields from the posted form and
 * checks them. It then hands the new password to UpdatePasswordByOperator, together with the
 * current employee, shop and time. The result goes back as "ok|" plus the log ID, or through
 * ResponseError with the message.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member
{
    public partial class member_reset_password : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // The action is lowercased, so "Save" and "SAVE" also match.
                act = act.ToLower();

                bool isSucceed = false;
                int logID = 0;
                string returnInfo = null;

                switch (act)
                {
                    case "save":
                        isSucceed = this.Save(out logID, out returnInfo);
                        break;
                }

                if (isSucceed)
                {
                    // The client expects the "ok|" prefix and then the ID; Response.End stops the
                    // request before the error branch.
                    Response.Write("ok|" + logID.ToString());
                    Response.End();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        returnInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(returnInfo);
                }

                return;
            }
        }

        /// <summary>
        /// 重置会员卡密码
        /// </summary>
        private bool Save(out int logID, out string errorInfo)
        {
            // The out values are set before any early return, so every path returns them defined.
            logID = 0;
            errorInfo = string.Empty;

            Member.Core.Business.Member bll = new Member.Core.Business.Member();

            string memberID = "";
            string newPassword = "";
            string newPasswordConfirm = "";

            #region 获取表单提交数据并校验

            try
            {
                memberID = Request.Form["hfMemberID"];

                newPassword = Request.Form["txtNewPassword"];
                newPasswordConfirm = Request.Form["txtNewPasswordConfirm"];

                // The emptiness check comes first, so the length check below never reads a null
                // password. The "01|" prefix marks validation messages, unlike the exception
                // messages.
                if (string.IsNullOrEmpty(newPassword))
                {
                    errorInfo = "01|新密码不能为空!";
                    return false;
                }
                // Length is counted in characters; "abc12" (5) is rejected and "abc123" (6)
                // passes.
                if (newPassword.Length < 6)
                {
                    errorInfo = "01|新密码长度不能少于6位！";
                    return false;
                }
                // The confirmation must match exactly, by ordinal and case-sensitive comparison.
                if (newPassword != newPasswordConfirm)
                {
                    errorInfo = "01|两次输入的密码不一致！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                string sqlWhere = null;
                // The operator's employee and shop details and the current time go along with the
                // change; the out parameter carries the message used when the update reports
                // false.
                bool result = bll.UpdatePasswordByOperator(memberID, newPassword, this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName, out sqlWhere);

                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = sqlWhere;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the update are turned into an error message instead of
                // propagating to the page.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
