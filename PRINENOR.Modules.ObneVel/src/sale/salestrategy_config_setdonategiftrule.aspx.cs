/*
 * Edits one sale strategy's gift-donation rules. Each rule carries a charge, an item name and
 * code, a unit and a quantity. With an act value, Page_Load hands update requests to Update and
 * replies through ResponseOk or ResponseError. Without act, it loads the strategy from
 * strategycode, shows its type and name, selects the radio item matching Is_Donate_Gift and stores
 * the code in hfKey. Update reads five comma-separated form lists aligned by position, builds
 * SSDonateGiftRuleInfo objects, checks them, and saves through UpdateDonateGiftRule. On success it
 * clears the shared strategy cache entry.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter;
using PRINENOR.Modules.ObneVel.Core.Model.Sale.Strategy;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Log;

using PRINENOR.Controls;
using PRINENOR.FX.WebBase;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;


using SaleStrategy = PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.SaleStrategy;
namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_config_setdonategiftrule : BasePage_Edit
    {
		public string strategyCode = null;

        private SaleStrategyInfo strategyInfo = new SaleStrategyInfo();
        public SaleStrategy strategy = new SaleStrategy();

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            // A non-empty act makes the request an endpoint call that replies and returns before
            // any display code runs.
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool success = false;
                string errorInfo = null;
                switch (act)
                {
                    case "update":
                        success = Update(out errorInfo);
                        break;
                }

                if (success)
                {
                    ResponseOk();
                }
                else
                {
                    if (act != "update")
                    {
                        // Reached only for act values other than update, whose errorInfo the
                        // switch left null.
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            strategyCode = context.GetStringFromQueryString("strategycode");
            if (!string.IsNullOrEmpty(strategyCode))
            {
                strategyInfo = strategy.GetEntity(strategyCode);
                // An entity with an empty Strategy_Code is treated as not found, and Response.End
                // stops the page before the controls are filled.
                if (string.IsNullOrEmpty(strategyInfo.Strategy_Code))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                lblBizType.Text = BizTypeConverter.Convert_Value_ToText(strategyInfo.Biz_Type);
                lblStrategyName.Text = strategyInfo.Strategy_Name;

                try
                {
                    // If Is_Donate_Gift matches no item, FindByValue returns null, the assignment
                    // throws, and the empty catch leaves the list with no selection.
                    this.rbnEnableRule.ClearSelection();
                    this.rbnEnableRule.Items.FindByValue(strategyInfo.Is_Donate_Gift).Selected = true;
                }
                catch { }

                // hfKey carries the strategy code into the later update postback.
                this.hfKey.Value = strategyInfo.Strategy_Code;
            }
        }

        /// <summary>
        /// 执行更新操作
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // The strategy to save is taken from the posted hidden field written by Page_Load.
            string formStrategyCode = Request.Form["hfKey"];

            //--第一步 数据赋值及预提交前的数据校验
            List<SSDonateGiftRuleInfo> ruleItemList = new List<SSDonateGiftRuleInfo>();
            string formIsRuleEnabled = "";
            try
            {                
                //--读取必填的表单项           
                formIsRuleEnabled = Request.Form["rbnEnableRule"];

                // The ?? "" guards keep every field a string, so Split never receives null. On an
                // empty string Split still returns one empty element, which is why only the
                // item-name list, the one that drives the loop, is turned into an empty array when
                // blank.
                string charges = Request.Form["txtChargeAmount"] ?? "";
                string itemNames = Request.Form["hfItemName"] ?? "";
                string itemCodes = Request.Form["hfItemCode"] ?? "";
                string units = Request.Form["hfUnit"] ?? "";
                string quantitys = Request.Form["txtQuantity"] ?? "";

                string[] array_charges = charges.Split(',');
                string[] array_itemNames = itemNames.Length == 0 ? new string[0] : itemNames.Split(',');
                string[] array_itemCodes = itemCodes.Split(',');
                string[] array_units = units.Split(',');
                string[] array_quantitys = quantitys.Split(',');

                SSDonateGiftRuleInfo ssItem = null;

                // The five lists align by index. Names "A,B", charges "100,200", codes "c1,c2",
                // units "u1,u2" and quantities "1,2" give two rules, the second being B, c2, u2,
                // charge 200, quantity 2. Values therefore must hold no commas, and any list
                // shorter than the names makes the lookup throw into the catch below.
                for (int i = 0; i < array_itemNames.Length; i++)
                {
                    string strCharges = array_charges[i];
                    string strItemName = array_itemNames[i];
                    string strItemCode = array_itemCodes[i];
                    string strUnit = array_units[i];
                    string strQuantity = array_quantitys[i];

                    //--构造规则条目对象列表
                    ssItem = new SSDonateGiftRuleInfo();
                    ssItem.Strategy_Code = formStrategyCode;
                    // An empty charge or quantity, such as a blank txtChargeAmount posted with
                    // item names, fails Decimal.Parse and is reported as a validation failure.
                    ssItem.Charges = Decimal.Parse(strCharges);
                    ssItem.Item_Name = strItemName;
                    ssItem.Item_Code = strItemCode;
                    ssItem.Unit = strUnit;
                    ssItem.Quantity = Decimal.Parse(strQuantity);
                    
                    ruleItemList.Add(ssItem);
                }


                //--校验                
                if (string.IsNullOrEmpty(formIsRuleEnabled))
                {
                    errorInfo = "必须明确指定是否启用规则！";
                    return false;
                }

                // Flag "1" requires at least one entry. Other non-empty flags save whatever list
                // was built.
                if (formIsRuleEnabled == "1")
                {
                    if (ruleItemList.Count == 0)
                    {
                        errorInfo = "规则条目不能为空！";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // One message prefix covers missing fields, misaligned lists and unparsable
                // numbers alike.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //--第二步 执行保存
            try
            {
                string result_ex = null;
                // On a false return, the business layer's explanation in result_ex becomes the
                // reply message.
                bool ret = strategy.UpdateDonateGiftRule(formStrategyCode, formIsRuleEnabled, ruleItemList, out result_ex);

                if (ret)
                {
                    //--！更新成功，开始同步缓存
                    if (HttpContext.Current.Cache[ChargeSaleStrategyCachePool.ChargeSaleStrategyCacheKey] != null)
                    {
                        HttpContext.Current.Cache.Remove(ChargeSaleStrategyCachePool.ChargeSaleStrategyCacheKey);
                    }

                    return true;
                }
                else
                {
                    errorInfo = result_ex;
                    return false;
                }                
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
