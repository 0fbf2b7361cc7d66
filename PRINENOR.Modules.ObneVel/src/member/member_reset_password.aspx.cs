/*
 * Lets an operator set a member's new password through a command-only request. A request with
 * act=save reads the member id and the new password from the posted form. It rejects an empty
 * password or one shorter than six characters, then calls Member.UpdatePasswordByOperator with the
 * current employee, the shop and the current time. Success replies with "ok|" plus logID, while a
 * failure or an unknown act replies through ResponseError; without act the page renders normally.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;

using System.Web.SessionState;

using Dalrora.UPMS.API;
using PRINENOR.FX.Log;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.member
{
    public class member_reset_password : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtNewPassword;
        protected CheckBox ckbNotify;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that the match against "save" ignores case.
                act = act.ToLower();

                bool result = false;
                int logID = 0;

                string errorInfo = null;

                switch (act)
                {
                    case "save":
                        result = Save(out logID, out errorInfo);
                        break;
                    default:
                        break;
                }
                // Save assigns logID nothing but its initial 0, so a successful reply reads
                // "ok|0".
                if (result)
                {
                    Response.Write("ok|" + logID.ToString());
                    Response.End();
                    return;
                }
                else
                {
                    // A failed save keeps Save's own message; every other act value gets the
                    // unknown-value text instead.
                    if (act != "save")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    base.ResponseError(errorInfo);
                    return;
                }
            }
        }

        private bool Save(out int logID, out string errorInfo)
        {
            logID = 0;
            errorInfo = string.Empty;

            Member member = new Member();
            string hfMemberID_value = "";
            string txtNewPassword_value = null;
            try
            {
                hfMemberID_value = Request.Form["hfMemberID"];
                txtNewPassword_value = Request.Form["txtNewPassword"];

                // An empty or missing password is refused before the length check, so Length is
                // never read on null.
                if (string.IsNullOrEmpty(txtNewPassword_value))
                {
                    errorInfo = "01|新密码不能为空!";
                    return false;
                }

                // Counts characters: "abc12" (5) is refused and "abc123" (6) passes.
                if (txtNewPassword_value.Length < 6)
                {
                    errorInfo = "01|新密码长度不能少于6位!";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //修改密码
            try
            {
                string errorMsg = null;
                // Passes the operator identity, the shop and the current time along with the new
                // password; a false return hands the callee's errorMsg back as errorInfo.
                bool save_flag = member.UpdatePasswordByOperator(hfMemberID_value, txtNewPassword_value, this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName, out errorMsg);
                if (save_flag)
                {
                    return true;
                }
                else {
                    errorInfo = errorMsg;
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the update get a separate prefix from validation
                // failures.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
