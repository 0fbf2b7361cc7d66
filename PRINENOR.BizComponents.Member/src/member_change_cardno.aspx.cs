/*
 * Handles the request that replaces a member's card number. With act=save, Page_Load calls Save
 * and replies with ok|logID on success or with an error text otherwise; without act, the page
 * renders normally. Save reads the member ID, old card number and new card number from the posted
 * form. It rejects missing values or an unchanged number, then calls Member.UpdateCardNo with the
 * employee, shop and current time, which hands back logID.
 */
using System;
using System.Web.UI.HtmlControls;

namespace PRINENOR.BizComponents.Member
{
    public class member_change_cardno : ClassLibrary.BasePage_Edit
    {
        #region 控件 --------------

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtNewCardNo;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        #endregion

        #region 优先加载 --------------

        protected void Page_Load(object sender, EventArgs e)
        {
            string actName = Request.QueryString["act"]; //操作名称            

            if (!string.IsNullOrEmpty(actName))
            {
                actName = actName.ToLower();
                bool retValue = false;

                int retLogID = 0;
                string errorInfo = null;

                // Only save is recognised; any other act falls through to the unknown-parameter
                // reply.
                switch (actName)
                {
                    case "save": //添加和保存数据
                        {
                            retValue = Save(out retLogID, out errorInfo);
                        }
                        break;
                }

                if (retValue)
                {
                    // The reply carries the log ID after a '|': "ok|57" when UpdateCardNo set
                    // logID to 57.
                    Response.Write("ok|" + retLogID.ToString());
                    Response.End();
                    return;
                }
                else
                {
                    // Replaces an empty errorInfo with the unknown-parameter message. That covers
                    // an unrecognised act and a failed Save that left the message empty.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + actName;
                    this.ResponseError(errorInfo);
                    return;
                }
            }
            else
            {
                if (!Page.IsPostBack)
                {
                }
            }
        }

        private bool Save(out int logID, out string errorInfo)
        {
            // Both outputs are set first, so every early return leaves logID at 0 with a message
            // assigned.
            logID = 0;
            errorInfo = string.Empty;

            PRINENOR.BizComponents.Member.Core.Business.Member member = new Core.Business.Member();

            string newCardNo = "";
            string memberID = "";
            string oldCardNo = "";

            try
            {
                newCardNo = Request.Form["txtNewCardNo"];
                memberID = Request.Form["hfMemberID"];
                // hfCardNo holds the member's current card number. If it is empty, the change is
                // refused, as for a member who has no card yet.
                oldCardNo = Request.Form["hfCardNo"];

                //1、信息校验
                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(oldCardNo))
                {
                    errorInfo = "01|会员原卡号不能为空（请确认该会员是否已领取会员卡）!";
                    return false;
                }
                if (string.IsNullOrEmpty(newCardNo))
                {
                    errorInfo = "01|新会员卡号不能为空!";
                    return false;
                }
                // Equals is ordinal and case-sensitive, so "A100" and "a100" count as different
                // numbers.
                if (newCardNo.Equals(oldCardNo))
                {
                    errorInfo = "01|新卡号与老卡号不能相同!";
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions while reading the posted fields become a failure message instead of
                // propagating.
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            //2、执行更新(执行该过程中具有较高的异常可能性，请单独try…catch处理)
            string errMsg;//错误原因
            try
            {
                errMsg = null;
                // UpdateCardNo fills logID and errMsg. logID reaches the reply only when the call
                // returns true.
                bool isUpdated = member.UpdateCardNo(memberID, oldCardNo, newCardNo,
                    this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName,
                    out logID, out errMsg);
                if (isUpdated)
                {
                    return true;
                }
                else
                {
                    errorInfo = errMsg;
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Exceptions from the update get their own prefix, so the reply shows which stage
                // failed.
                errorInfo = "执行更改时发生异常：" + exp.Message;
                return false;
            }
        }

        #endregion
    }
}
