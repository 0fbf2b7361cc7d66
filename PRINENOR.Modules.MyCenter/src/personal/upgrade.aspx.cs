/*
 * Serves the member's level page in two modes. When the query string has "act", the request
 * becomes a command: "upgrade" runs a self-upgrade and "upgradetest" checks which level the member
 * could reach, and it answers and returns before any page data loads. Otherwise it loads the
 * signed-in member's record and level name into public fields for the markup, then binds the
 * enabled upgrade rules to the repeater. The upgrade test writes its own "S:"/"F:"/"E:" text
 * reply, while the other outcomes go through the base page's ResponseOk/ResponseError.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.MyCenter.WebBase;

namespace PRINENOR.Modules.MyCenter.personal
{
    public class upgrade : BasePage_Edit
    {
        /// <summary>
        /// Public so the markup can read it; stays null when the base page supplies no member ID.
        /// </summary>
        public MemberBasicInfo memberInfo = null;
        public string memberLevelName = null;
        string memberID = null;     //会员ID

        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected Repeater rpMemberLevelUpgradeRules;
        protected Label lblHidden;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region act
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so the match ignores case, e.g. "UpgradeTest" still selects the test
                // branch.
                act = act.ToLower();
                bool result = false;
                string tip = null;
                switch (act)
                {
                    case "upgrade":
                        result = this.Upgrade(out tip);
                        break;
                    case "upgradetest":
                        string canUpgradeToLevelCode = null;
                        string canUpgradeToLevelName = null;
                        result = this.UpgradeTest(out canUpgradeToLevelCode, out canUpgradeToLevelName, out tip);
                        if (result)
                        {
                            // Success reply is "S:" followed by the level code and name joined by
                            // '|', e.g. "S:" + code + "|" + name.
                            Response.Write("S:" + canUpgradeToLevelCode + "|" + canUpgradeToLevelName);
                            // Response.End ends the request here, so the shared
                            // ResponseOk/ResponseError below is never reached for the test case.
                            Response.End();
                        }
                        else
                        {
                            Response.Write(tip);
                            Response.End();
                        }
                        break;
                    default:
                        // result stays false, so an unknown act falls through to ResponseError
                        // with this text.
                        tip = "未知的参数值：act=" + act;
                        break;
                }

                if (result)
                {
                    base.ResponseOk();
                    return;
                }
                else
                {
                    base.ResponseError(tip);
                    return;
                }
            }
            #endregion

            memberID = base.MemberID;
            // With no member ID the member section is skipped, but the rules below are still
            // bound.
            if (!string.IsNullOrEmpty(memberID))
            {
                #region Member AND MemberLevelName
                //member
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                // A returned entity with an empty MemberID is treated the same as no entity.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("ID为 " + memberID + " 的会员不存在！");
                    Response.End();
                }

                //MemberLevelName
                try
                {
                    // Any failure in the lookup, including a missing level entity, falls back to
                    // the unknown-level text instead of breaking the page.
                    memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    memberLevelName = "会员级别未知……";
                }
                #endregion
            }

            #region MemberLevelUpgradeRules
            // The filter compares Status with the Enabled value written as decimal digits; the
            // empty second argument passes no ordering.
            DataTable dtbRules = new Membershop.Core.Business.Basic.MemberLevelUpgradeRule().GetDataList(
                "Status='" + ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d") + "'"
                , "");

            rpMemberLevelUpgradeRules.DataSource = dtbRules;
            rpMemberLevelUpgradeRules.DataBind();

            #endregion
        }

        #region 处理
        /// <summary>
        /// Error text is prefixed "F:" when the member API refuses the upgrade and "E:" when it
        /// throws, so the caller can tell the two apart.
        /// </summary>
        private bool UpgradeTest(out string canUpgradeToLevelCode, out string canUpgradeToLevelName, out string errorInfo)
        {
            canUpgradeToLevelCode = string.Empty;
            canUpgradeToLevelName = string.Empty;
            errorInfo = string.Empty;
            try
            {
                string message = null;
                if (!PRINENOR.BizComponents.Member.API.Member.UpgradeTest(this.MemberID, out canUpgradeToLevelCode, out canUpgradeToLevelName, out message))
                {
                    errorInfo = "F:" + message;
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "E:" + ex.Message;
                return false;
            }
        }

        private bool Upgrade(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                string canUpgradeToLevelCode = null;
                string canUpgradeToLevelName = null;
                string message = null;
                int code = 0;
                // Only the boolean and message are used; the reached level code, name and numeric
                // code are discarded.
                bool result = PRINENOR.BizComponents.Member.API.Member.UpgradeBySelf(this.MemberID, out canUpgradeToLevelCode, out canUpgradeToLevelName, out code, out message);
                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = message;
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
