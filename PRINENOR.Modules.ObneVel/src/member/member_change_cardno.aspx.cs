/*
 * Handles an AJAX-style request that replaces a member's card number. Page_Load acts only when the
 * query string carries act. For act=save it runs Save, which reads the member ID, the current card
 * number and the new card number from posted form fields and checks them. Save then hands the
 * change to Member.UpdateCardNo together with the logged-in employee and shop. A success is
 * answered with "ok|" plus the log ID from that call, and the response is ended; a failed save
 * passes Save's message to ResponseError.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.member
{
    public class member_change_cardno : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtNewCardNo;
        protected System.Web.UI.WebControls.CheckBox ckbNotify;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        /// <summary>
        /// 页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //参数
            string paramAct = Request.QueryString["act"];
            // Without an act value the request is an ordinary page view and nothing below runs.
            if (!string.IsNullOrEmpty(paramAct))
            {
                //Ajax的Action值
                paramAct = paramAct.ToLower();

                //执行操作
                bool saved = false;
                int logID = 0;//记录日志ID
                string errorInfo = null;
                switch (paramAct)
                {
                    case "save":
                        saved = Save(out logID,out errorInfo);                        
                        break;
                }

                if (saved)
                {
                    // Reply format is ok|<logID>, e.g. "ok|57" when UpdateCardNo set log ID 57;
                    // Response.End stops the page so no markup follows it.
                    Response.Write("ok|" + logID.ToString());                    
                    Response.End();                    
                }
                else
                {
                    //值无效
                    if (string.IsNullOrEmpty(paramAct))
                    {
                        errorInfo = ("未知的参数值：act=" + paramAct);
                    }
                    this.ResponseError(errorInfo);
                }
            }
        }

        /// <summary>
        /// 更改
        /// </summary>
        /// <param name="errorInfo">错误信息(out)</param>
        private bool Save(out int logID, out string errorInfo)
        {
            // logID remains 0 whenever validation fails before UpdateCardNo runs.
            logID = 0;
            errorInfo = string.Empty;
            Member memberObj = new Member();
            string newCardNo = "";
            string memberID = "";
            string oldCardNo = "";
            try
            {
                // hfMemberID and hfCardNo hold the member and its current card; a missing field
                // reads as null and fails the checks below.
                newCardNo = Request.Form["txtNewCardNo"];
                memberID = Request.Form["hfMemberID"];
                oldCardNo = Request.Form["hfCardNo"];
                // Checks run in order and the first failure wins; validation messages carry the
                // 01| prefix, while exception messages below do not.
                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo="01|[会员ID]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(oldCardNo))
                {
                    errorInfo = "01|[会员卡号]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(newCardNo))
                {
                    errorInfo = "01|新会员卡号不能为空!";
                    return false;
                }
                // string.Equals is ordinal and case-sensitive, so "A100" against "a100" passes
                // this check and goes on to the update.
                if (newCardNo.Equals(oldCardNo))
                {
                    errorInfo = "01|新卡号与老卡号不能相同!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }            

		    try
		    {
                string tmpErrorInfo=null;
                // Operator identity, shop and the current server time come from the base page, not
                // from the request; UpdateCardNo fills logID and its own error text.
                bool ret=memberObj.UpdateCardNo(memberID,oldCardNo,newCardNo,
                    this.EmployeeID, this.EmployeeName, DateTime.Now,
                    this.ShopCode, this.ShopName,
                    out logID,out tmpErrorInfo);
                if (ret)
                {
                    return true;
                }
                else
                {
                    // The business layer's message is passed through unchanged.
                    errorInfo = tmpErrorInfo;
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
