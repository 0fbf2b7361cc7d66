/*
 * Puts a member back to Normal status, which the class comment calls cancelling a loss report.
 * Page_Load reads the act query value and, for "save", calls Save. Save reads hfMemberID from the
 * posted form, loads the member, refuses one already in Normal status, and asks the business
 * Member object to move the status from its current value to Normal, recording the employee, shop
 * and time. On success the client gets plain text "ok|" plus the log ID; on failure the message
 * goes to ResponseError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;

namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// 會員取消挂失
    /// </summary>
    public partial class member_unfreeze : PRINENOR.BizComponents.Member.ClassLibrary.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // act chooses the operation; when it is absent nothing is written here and the page
            // renders as ordinary markup.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {

                // Lowercased so "Save" or "SAVE" also match the "save" case.
                act = act.ToLower();
                bool bResult = false;
                int logID = 0;    //日志ID
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        bResult = this.Save(out logID, out errorInfo);
                        break;
                    // An unrecognised act leaves bResult false and errorInfo null, so
                    // ResponseError receives null.
                    default:
                        break;
                }
                if (bResult)
                {
                    // The reply is plain text such as "ok|57", where 57 is the log ID set by
                    // UpdateStatus; Response.End stops the page so no markup follows it.
                    Response.Write("ok|" + logID.ToString());
                    Response.End();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }
            }
        }

        /// <summary>
        /// Returns true only when the status change succeeded; errorInfo carries either a
        /// "01|"-prefixed validation message or the business layer's text.
        /// </summary>
        private bool Save(out int logID, out string errorInfo)
        {
            logID = 0;
            errorInfo = string.Empty;
            PRINENOR.BizComponents.Member.Core.Business.Member business_Member = new Core.Business.Member();
            string strMemberID = "";
            string strCurrStatus = "";
            MemberBasicInfo entity_Member;
            try
            {
                #region 校验输入数据

                strMemberID = Request.Form["hfMemberID"];
                if (string.IsNullOrEmpty(strMemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                entity_Member = business_Member.GetEntity(strMemberID);
                // A null entity and an entity with an empty MemberID are both treated as a missing
                // member.
                if (entity_Member == null || string.IsNullOrEmpty(entity_Member.MemberID))
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }
                strCurrStatus = entity_Member.Status;
                #endregion
            }
            catch (Exception ex)
            {
                // Errors while reading the form or loading the member become a message instead of
                // escaping the request.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // Status is stored as the enum's numeric value in text form ("d" format), so the check
            // is a string comparison against that value.
            if (strCurrStatus == MemberStatus.Normal.ToString("d"))
            {
                errorInfo = "该会员没有挂失，不需要取消挂失！";
                return false;
            }
            try
            {
                string returnMsg = null;
                // The current status is passed as the old value so the change is made from the
                // status just read; logID and returnMsg are filled by the call.
                if (business_Member.UpdateStatus(strMemberID, strCurrStatus, MemberStatus.Normal.ToString("d")
                    , this.EmployeeID, this.EmployeeName, DateTime.Now, this.ShopCode, this.ShopName, out logID, out returnMsg))
                    return true;
                else
                {
                    errorInfo = returnMsg;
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
