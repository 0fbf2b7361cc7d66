/*
 * Edits the upgrade rule of one member level: three minimum amounts and how they relate. A normal
 * request needs a levelCode query value and checks that the level exists. If no rule row exists
 * yet, it inserts a default one with zero amounts, so a later update has a row to change;
 * otherwise it shows the stored values. A request with act=update reads the level code from the
 * hidden field, builds a fresh rule from the posted form and saves it through
 * MemberLevelUpgradeRule.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Controls;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class memberlevel_upgraderule_edit : BasePage_Edit
    {
        private MemberLevelDict level = new MemberLevelDict();
        private MemberLevelUpgradeRule upgradeRule = new MemberLevelUpgradeRule();
        /// <summary>
        /// Level loaded by Page_Load on first render and reloaded by Update from the hidden key.
        /// </summary>
        public MemberLevelDictInfo levelInfo;
        private MemberLevelUpgradeRuleInfo upgradeRuleInfo;
        /// <summary>
        /// Level code from the query string; every normal request needs it.
        /// </summary>
        private string levelCode;

        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool IsSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    // Only update is handled; any other act reaches ResponseError with errorInfo
                    // still null.
                    case "update":
                        IsSuccess = this.Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (IsSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    //输出错误信息
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }
            // Without a level code nothing can be shown, so the response ends here.
            levelCode = this.context.GetStringFromQueryString("levelCode");
            if (string.IsNullOrEmpty(levelCode))
            {
                Response.Write("参数[levelCode]的值无效!");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //读取会员级别信息
                levelInfo = level.GetEntity(levelCode);
                // A level that is null or has an empty code is treated as missing.
                if (levelInfo == null || string.IsNullOrEmpty(levelInfo.Level_Code))
                {
                    Response.Write("该会员级别不存在或已经删除!");
                    Response.End();
                }

                // hfKey carries the level code to Update, which uses it both to reload the level
                // and as the rule's key.
                hfKey.Value = levelCode;
                upgradeRuleInfo = upgradeRule.GetEntity(levelCode);
                // When no rule row exists, one with zero amounts and relationship value 2 is
                // inserted at once. The form controls are not filled from it in this branch.
                if (upgradeRuleInfo == null || string.IsNullOrEmpty(upgradeRuleInfo.Level_Code))
                {
                    upgradeRuleInfo = new MemberLevelUpgradeRuleInfo();
                    upgradeRuleInfo.Level_Code = levelCode;
                    upgradeRuleInfo.Rule_Min_Charge_Amount = 0.0M;
                    upgradeRuleInfo.Rule_Min_Consume_Amount = 0.0M;
                    upgradeRuleInfo.Rule_Min_PointCardCharge_Amount = 0.0M;
                    upgradeRuleInfo.Rules_LogicalRelationship = "2";
                    string errorInfo = null;
                    if (!upgradeRule.Add(upgradeRuleInfo, out errorInfo))
                    {
                        Response.Write("初始化会员级别提升条件信息失败!");
                        Response.End();
                        return;
                    }
                }
                else
                {
                    // Amounts are shown with two decimals; for example, 1500 displays as 1500.00.
                    txtMinChargeAmount.Text = upgradeRuleInfo.Rule_Min_Charge_Amount.ToString("F2");
                    txtMinConsumeAmount.Text = upgradeRuleInfo.Rule_Min_Consume_Amount.ToString("F2");
                    txtMinPointCardChargeAmount.Text = upgradeRuleInfo.Rule_Min_PointCardCharge_Amount.ToString("F2");
                    try
                    {
                        // A stored relationship value with no matching item throws and is ignored,
                        // leaving no option selected.
                        rblRulesRelationShip.ClearSelection();
                        rblRulesRelationShip.SelectedValue = upgradeRuleInfo.Rules_LogicalRelationship;
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region 更新
        /// <summary>
        /// Builds a new rule object instead of editing the stored one, so every rule field is taken
        /// from the form and keyed by the hidden level code.
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;//初始化

            string RID = Request.Form["hfKey"];
            //从数据库获取源数据
            try
            {
                levelInfo = level.GetEntity(RID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            upgradeRuleInfo = new MemberLevelUpgradeRuleInfo();
            try
            {
                upgradeRuleInfo.Level_Code = RID;
                levelInfo.Level_Name = StringHelper.HtmlEncode(Request.Form["txtLevelName"]);
                try
                {
                    // Each amount falls back to 0 when blank or not a decimal; for example, abc
                    // saves 0 while 99.5 saves 99.5.
                    upgradeRuleInfo.Rule_Min_Charge_Amount = decimal.Parse(Request.Form["txtMinChargeAmount"]);
                }
                catch (Exception)
                {
                    upgradeRuleInfo.Rule_Min_Charge_Amount = 0.0M;
                }

                try
                {
                    upgradeRuleInfo.Rule_Min_Consume_Amount = decimal.Parse(Request.Form["txtMinConsumeAmount"]);
                }
                catch (Exception)
                {
                    upgradeRuleInfo.Rule_Min_Consume_Amount = 0.0M;
                }

                try
                {
                    upgradeRuleInfo.Rule_Min_PointCardCharge_Amount = decimal.Parse(Request.Form["txtMinPointCardChargeAmount"]);
                }
                catch (Exception)
                {
                    upgradeRuleInfo.Rule_Min_PointCardCharge_Amount = 0.0M;
                }

                // Relationship is the only required field; with no option checked the form posts
                // no value for it, and the update is refused.
                upgradeRuleInfo.Rules_LogicalRelationship = Request.Form["rblRulesRelationShip"];
                if (string.IsNullOrEmpty(upgradeRuleInfo.Rules_LogicalRelationship))
                {
                    errorInfo = "01|必须选择一个限制条件关系!";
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
                string upgradeRuleErrorInfo = null;
                // The update relies on the row that Page_Load inserts on first view; on failure
                // the business object's message is passed on.
                if (!upgradeRule.Update(upgradeRuleInfo, out upgradeRuleErrorInfo))
                {
                    errorInfo = upgradeRuleErrorInfo;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
