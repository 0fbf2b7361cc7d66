/*
 * Lets a member view the enabled level-upgrade rules and request an upgrade of their own level.
 * Requests carrying act are handled as endpoints and never reach rendering. "upgradetest" writes
 * plain text whose first two characters tell the outcome, "upgrade" calls Member.UpgradeBySelf and
 * replies through ResponseOk or ResponseError, and any other value is an error. Without act, the
 * member and current level name are loaded for display, and the enabled rules are bound to the
 * rules repeater.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.Member.API;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class upgrade : PRINENOR.Modules.MyCenterMobile.WebBase.BasePage_Edit
    {
        public MemberBasicInfo memberInfo = null;

        /// <summary>
        /// Stays empty when there is no member ID, because the level lookup runs only for a
        /// signed-in member.
        /// </summary>
        public string memberLevelName = "";

        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "upgrade":
                        isSuccess = Upgrade(out errorInfo);
                        break;

                    // Bypasses ResponseOk and ResponseError and writes prefixed text for the
                    // client to parse: "S:code|name" when an upgrade is possible, otherwise the
                    // "F:" or "E:" text from UpgradeTest.
                    case "upgradetest":
                        string canUpgradeToLevelCode = null;
                        string canUpgradeToLevelName = null;
                        isSuccess = UpgradeTest(out canUpgradeToLevelCode, out canUpgradeToLevelName, out errorInfo);
                        if (isSuccess)
                        {
                            Response.Write("S:" + canUpgradeToLevelCode + "|" + canUpgradeToLevelName);
                            Response.End();
                            return;
                        }
                        Response.Write(errorInfo);
                        Response.End();
                        return;

                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (isSuccess)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    this.ResponseError(errorInfo);
                    return;
                }
            }
            memberID = this.MemberID;

            if (!string.IsNullOrEmpty(memberID))
            {
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);

                // A null entity and an empty MemberID are both treated as a missing member.
                if (memberInfo == null || string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("ID为 " + memberID + " 的会员不存在！");
                    Response.End();
                }

                try
                {
                    // Any failure of the level lookup shows the unknown-level placeholder instead
                    // of an error.
                    memberLevelName = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    memberLevelName = "会员级别未知……";
                }
            }

            // The filter quotes the integer value of DictDataStatus.Enabled. The rules are bound
            // even when there is no member ID.
            DataTable dtbUpgradeRules = new MemberLevelUpgradeRule().GetDataList("Status='" + ((int)DictDataStatus.Enabled).ToString("d")
                          + "'", "");

            rpMemberLevelUpgradeRules.DataSource = dtbUpgradeRules;
            rpMemberLevelUpgradeRules.DataBind();
        }
        /// <summary>
        /// 获取满足自动升级条件的最高级会员级别代码
        /// </summary>
        /// <param name="canUpgradeToLevelCode">可升级的会员级别代码</param>
        /// <param name="canUpgradeToLevelName">可升级的会员级别名称</param>
        private bool UpgradeTest(out string canUpgradeToLevelCode, out string canUpgradeToLevelName, out string errorInfo)
        {
            canUpgradeToLevelCode = string.Empty;
            canUpgradeToLevelName = string.Empty;
            errorInfo = string.Empty;

            try
            {
                string bizNo = null;
                // A refusal prefixes bizNo with "F:", and an exception below prefixes its message
                // with "E:". Together with "S:" on success, this lets the caller tell the three
                // outcomes apart.
                if (!PRINENOR.BizComponents.Member.API.Member.UpgradeTest(this.MemberID, out canUpgradeToLevelCode, out canUpgradeToLevelName, out bizNo))
                {
                    errorInfo = "F:" + bizNo;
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

        private bool Upgrade(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string newLevelCode = null;
                string newLevelName = null;
                string bizNo = null;
                int point = 0;
                // Only the success flag is used; the new level and points are discarded. On
                // failure, bizNo is sent to the client as the error text.
                bool upgraded = PRINENOR.BizComponents.Member.API.Member.UpgradeBySelf(this.MemberID, out newLevelCode, out newLevelName, out point, out bizNo);
                if (upgraded)
                {
                    return true;
                }
                else
                {
                    errorInfo = bizNo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
