/*
 * Edits the point-donation rule of one sale strategy, which this page keeps as a single rule whose
 * expression text multiplies an amount placeholder by the entered points. A plain request with
 * strategycode loads the strategy labels, stores the code in hfKey, preselects the enable radio
 * from Is_Donate_Point and shows the saved points. A request with act=update validates the posted
 * values, builds the one rule and saves it with UpdateDonatePointRule.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.sale
{
    public class salestrategy_config_setdonatepointrule : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        public string strategyCode;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected System.Web.UI.WebControls.Label lblBizType;
        protected System.Web.UI.WebControls.Label lblStrategyName;
        protected System.Web.UI.WebControls.RadioButtonList rbnEnableRule;
        protected PRINENOR.Controls.TextBox txtDonatePoint;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnUpdate;
        protected System.Web.UI.WebControls.Label lblNote;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        private SaleStrategyInfo strategyInfo = new SaleStrategyInfo();
        public SaleStrategy strategy = new SaleStrategy();
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool isSuccess = false; string errorInfo = null;
                switch (act)
                {
                    //更新
                    case "update":
                        isSuccess = Update(out errorInfo);
                        break;
                }
                // Success answers with ResponseOk; any other outcome sends the error text to
                // ResponseError.
                if (isSuccess) { ResponseOk(); return; }
                else
                {
                    // For an unrecognised act, Update never ran, so a message naming the act
                    // replaces the null errorInfo.
                    if (act != "update") { errorInfo = "未知的参数值：act=" + act; }
                    ResponseError(errorInfo);
                }
                return;
            }

            strategyCode = context.GetStringFromQueryString("strategycode");
            if (!string.IsNullOrEmpty(strategyCode))
            {
                this.strategyInfo = strategy.GetEntity(strategyCode);
                // The strategy counts as missing when the returned entity has an empty code; the
                // message is written and the response ends.
                if (string.IsNullOrEmpty(strategyInfo.Strategy_Code))
                {
                    Response.Write("该记录不存在或已经删除!"); Response.End();
                }
                this.lblBizType.Text = Core.Enums.SaleStrategyConverter.BizTypeConverter.Convert_Value_ToText(this.strategyInfo.Biz_Type);
                this.lblStrategyName.Text = this.strategyInfo.Strategy_Name;
                this.hfKey.Value = strategyInfo.Strategy_Code;

                try
                {
                    this.rbnEnableRule.ClearSelection();
                    // FindByValue returns null for a value with no matching item, and the empty
                    // catch then leaves the radio list unselected.
                    this.rbnEnableRule.Items.FindByValue(strategyInfo.Is_Donate_Point).Selected = true;
                }
                catch { }

                var rules = strategy.GetDonatePointRules(strategyCode);
                // The text box is overwritten on each pass, so only the last rule's points remain
                // displayed.
                foreach (var rule in rules)
                {
                    string charges = rule.Charges.ToString("F2");
                    string donatePoint = rule.Donate_Points.ToString();
                    this.txtDonatePoint.Text = donatePoint;
                }
            }
        }
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The strategy code comes back from the hidden field set on load.
            string strategyCode = Request.Form["hfKey"];

            List<SSDonatePointRuleInfo> rules = new List<SSDonatePointRuleInfo>();

            string enableRule = "";
            try
            {
                enableRule = Request.Form["rbnEnableRule"];
                string txtDonatePoint = Request.Form["txtDonatePoint"];

                // A choice must be posted; with choice 1 the points must be non-empty and not the
                // text 0.
                if (string.IsNullOrEmpty(enableRule)) { errorInfo = "必须明确指定是否启用规则！"; return false; }
                if (enableRule == "1")
                { if (string.IsNullOrEmpty(txtDonatePoint) || txtDonatePoint == "0") { errorInfo = "赠送的积分不能为空或0！"; return false; } }

                SSDonatePointRuleInfo rule = new SSDonatePointRuleInfo();
                // Charges is fixed at 1 and Rule_Type at 2 for every rule saved here.
                rule.Charges = decimal.Parse("1");
                // Any text that int.Parse rejects, e.g. abc, is stored as 0 instead of failing the
                // update.
                try { rule.Donate_Points = int.Parse(txtDonatePoint); }
                catch { rule.Donate_Points = 0; }
                rule.Rule_Type = "2";
                // Uses the raw posted text, so 5 yields an expression ending in ×5.
                rule.Rule_Expression = "{金额}×" + txtDonatePoint;
                rule.Strategy_Code = strategyCode;

                rules.Add(rule);

            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            try
            {
                string execErrorInfo = null;
                // The enable choice and the one-rule list are saved together; on failure the
                // business layer's message becomes errorInfo.
                bool isSuccess = strategy.UpdateDonatePointRule(strategyCode, enableRule, rules, out execErrorInfo);
                if (isSuccess)
                {
                    return true;
                }
                else
                {
                    errorInfo = execErrorInfo;
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "执行更新时发生异常：" + exp.Message;
                return false;
            }
        }
    }
}
