/*
 * Serves the member-upgrade page in three ways. With no act parameter it binds the enabled
 * level-upgrade rules to a repeater. With act=upgradetest it asks the business Member object which
 * level the posted member could reach and replies "S:code|name", or an error prefixed "F:" for a
 * refusal and "E:" for an exception. With act=upgrade it performs the upgrade as the current shop
 * employee and replies "ok|logID", or passes the message to ResponseError. Both actions read the
 * member ID from the hfMemberID form field and use the single Member instance held in the member
 * field.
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
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.BizComponents.Member
{
    /// <summary>
    /// 會員升級
    /// </summary>
    public partial class member_upgrade : PRINENOR.BizComponents.Member.ClassLibrary.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool bResult = false;
                string errorInfo = null;
                switch (act)
                {
                    // This case ends the request itself, on success and on failure alike.
                    case "upgrade":      //升级
                        int logID = 0;
                        bResult = this.Upgrade(out logID, out errorInfo);
                        if (bResult)
                        {
                            Response.Write("ok|" + logID.ToString());
                            Response.End();
                            return;
                        }
                        else
                        {
                            this.ResponseError(errorInfo);
                            return;
                        }
                    // Failures here go through Response.Write, not ResponseError, so the client
                    // tells outcomes apart by the S:, F: or E: prefix.
                    case "upgradetest":      //要升级到的会员等级测试
                        string canUpgradeToLevelCode = null; string canUpgradeToLevelName = null;
                        bResult = this.UpgradeTest(out canUpgradeToLevelCode, out canUpgradeToLevelName, out errorInfo);
                        if (bResult)
                        {
                            Response.Write("S:" + canUpgradeToLevelCode + "|" + canUpgradeToLevelName);
                            Response.End();
                            return;
                        }
                        else
                        {
                            Response.Write(errorInfo);
                            Response.End();
                            return;
                        }
                    default:
                        break;
                }
                // Both handled cases return, so only an unrecognised act reaches this point;
                // bResult is then false and errorInfo is null.
                if (bResult)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }
            }
            else
            {
                // The filter string compares Status with the numeric text of the Enabled value;
                // the empty second argument is passed as the ordering.
                DataTable dtLevelUpgradeRules = PRINENOR.BizComponents.SystemBasic.DataInterface.
                    MemberLevelUpgradeRule.GetDataList("Status='" + Entities.Enums.MemberLevel.Status.Enabled.ToString("d") + "'", "");

                this.rpMemberLevelUpgradeRules.DataSource = dtLevelUpgradeRules;
                this.rpMemberLevelUpgradeRules.DataBind();
            }
        }


        /// <summary>
        /// 測試傳入的個人會員要升一級的等級
        /// </summary>
        private bool UpgradeTest(out string canUpgradeToLevelCode, out string canUpgradeToLevelName, out string errorInfo)
        {
            // Outputs start empty so a failure never leaves them unassigned for the caller.
            canUpgradeToLevelCode = string.Empty;
            canUpgradeToLevelName = string.Empty;
            errorInfo = string.Empty;
            try
            {
                string memberID = Request.Form["hfMemberID"];
                string errorMsg = null;
                bool bResult = member.UpgradeTest(memberID, out canUpgradeToLevelCode, out canUpgradeToLevelName, out errorMsg);
                if (bResult == false)
                {
                    // "F:" marks a refusal reported by the business layer, while "E:" below marks
                    // an exception.
                    errorInfo = "F:" + errorMsg;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "E:" + ex.Message;
                return false;
            }
        }



        /// <summary>
        /// 升级
        /// </summary>
        private bool Upgrade(out int logID, out string errorInfo)
        {
            logID = 0;
            errorInfo = string.Empty;

            try
            {
                string memberID = Request.Form["hfMemberID"];
                string newLevelCode = null, newLevelName = null, returnMsg = null;

                // The upgrade is recorded against the employee and shop taken from the base page;
                // logID comes back from this call.
                bool bResult = member.UpgradeByShopOperator(memberID, this.EmployeeID, this.EmployeeName
               , this.ShopCode, this.ShopName, out newLevelCode, out newLevelName, out logID, out returnMsg);

                if (bResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = returnMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Shared by UpgradeTest and Upgrade; a new page instance, and therefore a new Member
        /// object, is created for each request.
        /// </summary>
        private PRINENOR.BizComponents.Member.Core.Business.Member member = new PRINENOR.BizComponents.Member.Core.Business.Member();

    }
}
