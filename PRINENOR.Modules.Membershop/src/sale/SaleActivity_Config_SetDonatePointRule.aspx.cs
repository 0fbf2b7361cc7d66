/*
 * Edits the point-donation rule of one sale activity, stored as a single rule that awards a fixed
 * number of points per unit of amount. Display loads the activity by activitycode, fills the
 * labels and hfKey, and preselects the Is_Donate_Point flag. It then shows the stored points value
 * in txtDonatePoint. Submit (act=update) validates the enable choice and the points text, builds
 * one SADonatePointRuleInfo, and saves it with UpdateDonatePointRule.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

namespace PRINENOR.Modules.Membershop.sale
{
    public partial class saleactivity_config_setdonatepointrule : WebBase.BasePage_Edit
    {

        /// <summary>
        /// Replaced by the loaded record once an activity code is present.
        /// </summary>
        SaleActivityInfo activityInfo = new SaleActivityInfo();
        public SaleActivity activity = new SaleActivity();

        public string activityCode;

        protected void Page_Load(object sender, EventArgs e)
        {

            // A non-empty act turns the request into a submit, handled and answered before any
            // display work.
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
                    // A failed update keeps Update's message; only an act other than "update" gets
                    // the generic text.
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

                // A record without Activity_Code is treated as missing, and Response.End stops the
                // request.
                if (string.IsNullOrEmpty(activityInfo.Activity_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // 营销活动类型
                this.lblBizType.Text = Membershop.Core.Enums.SaleActivityConverter.BizTypeConverter.Convert_Value_ToText(activityInfo.Biz_Type);

                // 营销活动名称
                this.lblStrategyName.Text = activityInfo.Activity_Name;

                // Here hfKey is set before the binding attempt below, so a failed bind still
                // leaves the key in place for Update.
                this.hfKey.Value = activityInfo.Activity_Code;


                // 绑定回选
                try
                {
                    this.rbnEnableRule.ClearSelection();
                    // A flag value with no matching item makes FindByValue return null; the
                    // exception is swallowed and nothing stays selected.
                    this.rbnEnableRule.Items.FindByValue(activityInfo.Is_Donate_Point).Selected = true;
                }
                catch { }


                // 读取营销活动的赠送积分规则
                var rules = this.activity.GetDonatePointRules(this.activityCode);
                // Each rule overwrites the text box, so with several stored rules the last one's
                // Donate_Points is shown. With none, the box is left unchanged.
                foreach (SADonatePointRuleInfo rule in rules)
                {
                    string point = rule.Donate_Points.ToString();

                    this.txtDonatePoint.Text = point;
                }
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
            List<SADonatePointRuleInfo> rules = new List<SADonatePointRuleInfo>();

            string enableRule = "";
            try
            {
                enableRule = Request.Form["rbnEnableRule"];
                string donatePoint = Request.Form["txtDonatePoint"];

                // The enable choice is required. When it is "1", the points text must be neither
                // empty nor exactly "0".
                if (string.IsNullOrEmpty(enableRule))
                {
                    errorInfo = "必须明确指定是否启用规则！";

                    return false;
                }
                else if (enableRule == "1")
                {
                    if (string.IsNullOrEmpty(donatePoint) || donatePoint == "0")
                    {
                        errorInfo = "赠送的积分不能为空或0！";

                        return false;
                    }
                }

                SADonatePointRuleInfo rule = new SADonatePointRuleInfo();
                // The rule always carries Charges = 1 and the points value. Posting "5" gives
                // Donate_Points 5 and Rule_Expression "{金额}×5".
                rule.Charges = 1;
                try
                {
                    rule.Donate_Points = int.Parse(donatePoint);
                }
                catch { rule.Donate_Points = 0; }
                rule.Rule_Type = "2";
                rule.Rule_Expression = "{金额}×" + donatePoint;
                rule.Activity_Code = key;
                rules.Add(rule);

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            try
            {
                string errorMsg = null;
                // Always exactly one rule is sent, together with the enable flag.
                bool succeeded = this.activity.UpdateDonatePointRule(key, enableRule, rules, out errorMsg);
                if (succeeded)
                {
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
                // Exceptions during the save come back as a message with false instead of
                // propagating.
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
