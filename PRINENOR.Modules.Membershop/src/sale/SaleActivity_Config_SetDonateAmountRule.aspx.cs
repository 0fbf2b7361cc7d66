/*
 * Edits the donate-amount rules of one sale activity through the same two-mode flow as a display
 * page and an act=update submit. Display loads the activity by its activitycode, shows its type
 * and name, preselects the Is_Donate_Amount flag, and stores the code in hfKey. Submit reads hfKey
 * plus two comma-separated amount lists back from the form and builds one SADonateAmountRuleInfo
 * per charge. It saves them with UpdateDonateAmountRule and, on success, clears the
 * charge-activity cache entry.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

namespace PRINENOR.Modules.Membershop.sale
{
    public partial class saleactivity_config_setdonateamountrule : WebBase.BasePage_Edit
    {

        /// <summary>
        /// Holds the record loaded in Page_Load; until then it is an empty instance.
        /// </summary>
        SaleActivityInfo activityInfo = new SaleActivityInfo();
        public SaleActivity activity = new SaleActivity();

        public string activityCode;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Any non-empty act is handled as a submit and ends with ResponseOk or ResponseError,
            // never with the page markup.
            string act = Request.QueryString["act"];
            if (string.IsNullOrEmpty(act) == false)
            {
                //操作分派
                act = act.ToLower();
                bool succeeded = false;
                string response = null;
                switch (act)
                {
                    case "update":
                        succeeded = Update(out response);
                        break;
                    default:
                        break;
                }

                if (succeeded)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Only an act other than "update" (compared after lowercasing) replaces the
                    // message. A failed update keeps the reason Update returned.
                    if (act != "update")
                    {
                        response = "未知的参数值：act=" + act;

                    }
                    this.ResponseError(response);
                }

                return;
            }

            this.activityCode = this.context.GetStringFromQueryString("activitycode");
            if (string.IsNullOrEmpty(this.activityCode) == false)
            {
                activityInfo = this.activity.GetEntity(this.activityCode);

                // An empty Activity_Code on the loaded record means it was not found. Response.End
                // ends the request, so the labels are never filled for it.
                if (string.IsNullOrEmpty(activityInfo.Activity_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // 营销活动类型
                this.lblBizType.Text = Membershop.Core.Enums.SaleActivityConverter.BizTypeConverter.Convert_Value_ToText(activityInfo.Biz_Type);

                // 营销活动名称
                this.lblStrategyName.Text = activityInfo.Activity_Name;

                // 绑定回选
                try
                {
                    this.rbnEnableRule.ClearSelection();
                    // If Is_Donate_Amount matches no item, FindByValue yields null and the
                    // swallowed exception leaves no choice selected.
                    this.rbnEnableRule.Items.FindByValue(activityInfo.Is_Donate_Amount).Selected = true;
                }
                catch { }


                // 读取营销活动的赠送金额规则
                var rules = this.activity.GetDonateAmountRules(this.activityCode);
                if (rules.Count == 0)
                {
                    // Having no stored donate rules forces the "1" choice, overriding the value
                    // just bound.
                    this.rbnEnableRule.SelectedValue = "1";
                }

                // Written last, so it is set only when the activity was found; Update takes its
                // key from this field.
                this.hfKey.Value = activityInfo.Activity_Code;
            }
        }

        /// <summary>
        /// 更新规则
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            string key = Request.Form["hfKey"];

            // 规则列表
            List<SADonateAmountRuleInfo> rules = new List<SADonateAmountRuleInfo>();

            string enableRule = "";
            try
            {
                enableRule = Request.Form["rbnEnableRule"];
                string chargeAmounts = Request.Form["txtChargeAmount"];
                string donateAmounts = Request.Form["txtDonateAmount"];


                // 分离
                string[] chargeList = string.IsNullOrEmpty(chargeAmounts) ? new string[0] : chargeAmounts.Split(',');
                string[] donateList = string.IsNullOrEmpty(donateAmounts) ? new string[0] : donateAmounts.Split(',');

                SADonateAmountRuleInfo rule = null;
                // Charge and donate values pair up by position. For example, "500,1000" and
                // "50,120" yield 500→50 and 1000→120. A shorter donate list or a value
                // decimal.Parse rejects throws, and the catch reports it as a validation failure.
                for (int i = 0; i < chargeList.Length; i++)
                {
                    string chg = chargeList[i];
                    string donateAmount = donateList[i];

                    rule = new SADonateAmountRuleInfo();
                    rule.Activity_Code = key;

                    rule.Charges = decimal.Parse(chg);
                    rule.Donate_Amount = decimal.Parse(donateAmount);

                    rules.Add(rule);
                }

                // An absent enable choice is rejected. When enabled ("1"), at least one rule is
                // required; otherwise an empty list is accepted and still passed to the update.
                if (string.IsNullOrEmpty(enableRule))
                {
                    errorInfo = "必须明确指定是否启用规则！";

                    return false;
                }
                else if (enableRule == "1" && rules.Count == 0)
                {
                    errorInfo = "规则条目不能为空！";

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
                string errorMsg = null;
                bool succeeded = this.activity.UpdateDonateAmountRule(key, enableRule, rules, out errorMsg);
                if (succeeded)
                {
                    // Success removes the charge-activity cache entry, so stale rules are not
                    // served from it.
                    if (Cache[ChargeSaleActivityCachePool.ChargeSaleActivityCacheKey] != null)
                    {
                        Cache.Remove(ChargeSaleActivityCachePool.ChargeSaleActivityCacheKey);
                    }
                    return true;
                }
                else
                {
                    errorInfo = errorMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the business call is reported as text with a false result
                // rather than escaping the page.
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
