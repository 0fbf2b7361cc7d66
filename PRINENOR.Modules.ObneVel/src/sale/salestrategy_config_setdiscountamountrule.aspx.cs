/*
 * Edits the discount-amount rules of one sale strategy. A plain request with strategycode shows
 * the strategy's biz type and name, preselects the enable radio and stores the code in hfKey. A
 * request with act=update reads the posted form, builds one rule per charge/discount pair and
 * saves them with UpdateDiscountAmountRule. After a successful save, the consume sale strategy
 * entry is removed from the ASP.NET cache.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Collections.Generic;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;

namespace PRINENOR.Modules.ObneVel.sale
{
    public class salestrategy_config_setdiscountamountrule : PRINENOR.Modules.ObneVel.WebBase.BasePage_Edit
    {
        public string strategyCode;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblFormTitle;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEditResult;
        protected System.Web.UI.WebControls.Literal litEditResult;
        protected System.Web.UI.WebControls.Label lblBizType;
        protected System.Web.UI.WebControls.Label lblStrategyName;
        protected System.Web.UI.WebControls.RadioButtonList rbnEnableRule;
        protected PRINENOR.Controls.TextBox txtCharges;
        protected PRINENOR.Controls.TextBox txtDiscountAmount;
        protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
        protected System.Web.UI.HtmlControls.HtmlInputButton btnUpdate;
        protected System.Web.UI.WebControls.Label lblNote;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        private SaleStrategyInfo strategyInfo = new SaleStrategyInfo();
        public SaleStrategy strategy = new SaleStrategy();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Same command dispatch as the other edit pages: success answers with ResponseOk, and
            // any failure text goes to ResponseError.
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
                try
                {
                    this.rbnEnableRule.ClearSelection();
                    // The radio list is driven by Is_Discount_Amount; a value with no matching item
                    // is ignored by the empty catch.
                    this.rbnEnableRule.Items.FindByValue(strategyInfo.Is_Discount_Amount).Selected = true;
                }
                catch { }

                var rules = strategy.GetDiscountAmountRules(strategyCode);

                // With no saved rules, the enable option is forced to 1, overriding
                // Is_Discount_Amount.
                if (rules.Count == 0)
                {
                    this.rbnEnableRule.SelectedValue = "1";
                }

                // Update reads the strategy code back from this hidden field in the posted form,
                // not from the query string.
                this.hfKey.Value = strategyInfo.Strategy_Code;
            }
        }
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            string strategyCode = Request.Form["hfKey"];

            List<SSDiscountAmountRuleInfo> rules = new List<SSDiscountAmountRuleInfo>();

            string enableRule = "";
            try
            {
                enableRule = Request.Form["rbnEnableRule"];
                string chargesArray = Request.Form["txtChargeAmount"];
                string amountArray = Request.Form["txtDiscountAmount"];

                // Charges and amounts arrive as comma-joined lists and pair up by position:
                // 100,200 with 10,25 gives the rules 100→10 and 200→25. A missing list becomes an
                // empty array rather than one empty item.
                string[] chargesArr = string.IsNullOrEmpty(chargesArray) ? new string[0] : chargesArray.Split(',');
                string[] amountArr = string.IsNullOrEmpty(amountArray) ? new string[0] : amountArray.Split(',');

                SSDiscountAmountRuleInfo rule = null;
                for (int i = 0; i < chargesArr.Length; i++)
                {
                    string chargesText = chargesArr[i];
                    // An amount list shorter than the charge list throws here; that and any
                    // decimal.Parse failure reach the catch below and are reported as a validation
                    // error.
                    string discountAmountText = amountArr[i];

                    rule = new SSDiscountAmountRuleInfo();
                    rule.Strategy_Code = strategyCode;
                    rule.Charges = decimal.Parse(chargesText);
                    rule.Discount_Amount = decimal.Parse(discountAmountText);

                    rules.Add(rule);
                }
                // Validation runs after parsing, so a malformed number is reported before a
                // missing choice. Choice 1 needs at least one entry; any other value can save an
                // empty list.
                if (string.IsNullOrEmpty(enableRule)) { errorInfo = "必须明确指定是否启用规则！"; return false; }
                if (enableRule == "1")
                {
                    if (rules.Count == 0) { errorInfo = "规则条目不能为空！"; return false; }
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            try
            {
                string execErrorInfo = null;
                bool isSuccess = strategy.UpdateDiscountAmountRule(strategyCode, enableRule, rules, out execErrorInfo);
                if (isSuccess)
                {
                    // After a successful save, the cached consume sale strategy data is removed;
                    // the null check skips Remove when nothing is cached.
                    if (HttpContext.Current.Cache[Core.Business.Sale.Strategy.ConsumeSaleStrategyCachePool.ConsumeSaleStrategyCacheKey] != null)
                    {
                        HttpContext.Current.Cache.Remove(Core.Business.Sale.Strategy.ConsumeSaleStrategyCachePool.ConsumeSaleStrategyCacheKey);
                    }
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
