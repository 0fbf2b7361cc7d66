/*
 * Serves a settings page for business configuration values: it either fills form controls with the
 * stored values or saves a posted form. A request with act=save goes to Save, which reads each
 * field from Request.Form and replaces missing or invalid values with defaults. Save then writes
 * every key through BizConfig.UpdateConfigItemToDB and collects a message for each key that fails.
 * Page_Load turns the returned flag, status code and message into ResponseOk or ResponseError. A
 * first request without act loads all configuration rows once and copies each value into its
 * control through GetConfigValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class system_config : BasePage_Edit
    {
        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {
            #region ajax请求处理
            // Any non-empty act makes this request a command call, and the page controls are not
            // filled for it.
            string act = Request.QueryString["act"];
             if (!string.IsNullOrEmpty(act))
                {
                    // Lower-casing makes the match ignore case, so "Save" and "SAVE" both reach
                    // the save case.
                    act = act.ToLower();
                    bool saveCompleted = false;
                    string saveStatus = null;
                    string errorInfo = null;
                    switch (act)
                    {
                        case "save":  //保存系统参数
                            {
                                // Save returns true once every update call has run, even if some
                                // of them failed. The outcome is then carried by saveStatus ("1"
                                // all saved, "2" some failed) and by errorInfo.
                                saveCompleted = Save(out saveStatus, out errorInfo);
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    // For an act with no case, saveCompleted stays false and errorInfo stays null,
                    // and the else branch reports that as an unknown act.
                    if (saveCompleted)
                    {
                        if (saveStatus == "0")
                        {
                            base.ResponseError("保存失败！");
                        }
                        else if (saveStatus == "1")
                        {
                            base.ResponseOk();
                        }
                        else if (saveStatus == "2")
                        {
                            // errorInfo already holds one message per failed key, each ending in
                            // "<br/>". For example, two failures give
                            // "保存“单位名称”失败！<br/>保存“单位电话”失败！<br/>".
                            base.ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                        }
                    }
                    else
                    {
                        // A failed Save always sets a non-empty message, so the unknown-act text
                        // only replaces the null left by an unmatched act.
                        if(string.IsNullOrEmpty(errorInfo))
                        {
                            errorInfo = "未知的参数值：act="+act;
                        }
                       
                        base.ResponseError(errorInfo);
                    }
                    // Returning here keeps the command call from also running the control-filling
                    // code below.
                    return;
                }
            #endregion
                // Controls are filled only on the first request, not on a postback, so values the
                // user has posted are not overwritten by the stored ones.
                if (!Page.IsPostBack)
                {
                    // The configuration list is fetched once into one table, and each control then
                    // looks up its own key in that table.
                    DataTable dtbConfigData = Core.Config.SystemConfig.BizConfig.GetConfigItemDataList();

                    //1、控件赋值
                    txtCompanyName.Text = GetConfigValue(dtbConfigData, "COMPANY_NAME");
                    txtCompanyPhone.Text = GetConfigValue(dtbConfigData, "COMPANY_PHONE");
                    txtCompanyAddress.Text = GetConfigValue(dtbConfigData, "COMPANY_ADDRESS");
                    txtPointXSConsumeDonate.Text = GetConfigValue(dtbConfigData, "POINT_XS_CONSUME_DONATE");
                    txtPointXSEqualMoney.Text = GetConfigValue(dtbConfigData, "POINT_XS_EQUAL_MONEY");
                    try
                    {
                        // The selection is cleared first. If the key is missing, or the stored
                        // value is not one of the list items, the next line throws, the empty
                        // catch swallows it, and no item is left explicitly selected.
                        ddlChargeItem_Apply_StockManage.ClearSelection();
                        ddlChargeItem_Apply_StockManage.SelectedValue = GetConfigValue(dtbConfigData, "CHARGEITEM_APPLY_STOCKMANAGE");
                    }
                    catch { }
                    try
                    {
                        ddlGift_Apply_StockManage.ClearSelection();
                        ddlGift_Apply_StockManage.SelectedValue = GetConfigValue(dtbConfigData, "GIFT_APPLY_STOCKMANAGE");
                    }
                    catch { }
                    try
                    {
                        ddlPrintWalletChargeBill.ClearSelection();
                        ddlPrintWalletChargeBill.SelectedValue = GetConfigValue(dtbConfigData, "PRINT_WALLET_CHARGE_BILL");
                    }
                    catch { }
                    try
                    {
                        ddlPrintConsumeChargeBill.ClearSelection();
                        ddlPrintConsumeChargeBill.SelectedValue = GetConfigValue(dtbConfigData, "PRINT_CONSUME_CHARGE_BILL");
                    }
                    catch { }
                    try
                    {
                        ddlNotifyMemberWhenCharged.ClearSelection();
                        ddlNotifyMemberWhenCharged.SelectedValue = GetConfigValue(dtbConfigData, "NOTIFY_MEMBER_WHEN_CHARGED");
                    }
                    catch { }
                    try
                    {
                        ddlNotifyMemberWhenWithdrawed.ClearSelection();
                        ddlNotifyMemberWhenWithdrawed.SelectedValue = GetConfigValue(dtbConfigData, "NOTIFY_MEMBER_WHEN_WITHDRAWED");
                    }
                    catch { }
                    try
                    {
                        ddlNotifyMemberWhenConsumed.ClearSelection();
                        ddlNotifyMemberWhenConsumed.SelectedValue = GetConfigValue(dtbConfigData, "NOTIFY_MEMBER_WHEN_CONSUMED");
                    }
                    catch { }
                    // Unlike the drop-down lists, the text boxes are not wrapped in try, so a
                    // missing key for any of them throws out of Page_Load.
                    txtBillCustomInfo.Text = GetConfigValue(dtbConfigData, "BILL_CUSTOM_INFO");

                }
                
               
            
        }

        #endregion

        #region GetConfigValue

        /// <summary>
        /// 获取配置项的值
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // DataTable.Select filters with the expression ConfigKey='KEY' and the first match is
            // used. If no row has that key, indexing [0] on the empty result throws
            // IndexOutOfRangeException, and a DBNull value becomes an empty string through
            // ToString.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        #endregion

        #region Save

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="saveStatus">返回标识</param>
        /// <param name="errorInfo">处理失败信息</param>
        /// <returns>处理成功返回true,失败返回false</returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // Starts at the failure status; only a completed update loop changes it to "1" or "2".
            saveStatus = "0";
            // Starts empty so that failure messages can be appended with += further down.
            errorInfo = string.Empty;

            //数据准备
            string companyName = "";
            string companyPhone = "";
            string companyAddress = "";
            string pointXSConsumeDonate = "";
            string pointXSEqualMoney = "";
            string configCI_Apply_SM = "";
            string configGift_Apply_SM = "";
            string printWalletChargeBill = "";
            string printConsumeChargeBill = "";
            string configNMWCharged = "";
            string configNMWWithdrawed = "";
            string configNMWConsumed = "";
            string configBillCustomInfo = "";
            //数据检查
            try
            {
                // These keys are the posted field names of the controls, and a field absent from
                // the post yields null. The four text values keep that null and pass it on to the
                // update, while the numeric and drop-down values fall back to defaults below.
                companyName = Request.Form["txtCompanyName"];
                companyPhone = Request.Form["txtCompanyPhone"];
                companyAddress = Request.Form["txtCompanyAddress"];
                pointXSConsumeDonate = Request.Form["txtPointXSConsumeDonate"];
                pointXSEqualMoney = Request.Form["txtPointXSEqualMoney"];
                configCI_Apply_SM = Request.Form["ddlChargeItem_Apply_StockManage"];
                configGift_Apply_SM = Request.Form["ddlGift_Apply_StockManage"];
                printWalletChargeBill = Request.Form["ddlPrintWalletChargeBill"];
                printConsumeChargeBill = Request.Form["ddlPrintConsumeChargeBill"];
                configNMWCharged = Request.Form["ddlNotifyMemberWhenCharged"];
                configNMWWithdrawed = Request.Form["ddlNotifyMemberWhenWithdrawed"];
                configNMWConsumed = Request.Form["ddlNotifyMemberWhenConsumed"];
                configBillCustomInfo = Request.Form["txtBillCustomInfo"];
                try
                {
                    // int.Parse throws for null, non-numeric text or a value beyond Int32, and a
                    // negative number is turned into a throw as well, so each of these cases lands
                    // in the catch. The check is numeric only: the posted string itself is stored,
                    // so "007" is saved as "007".
                    int parsedValue = int.Parse(pointXSConsumeDonate);
                    if (parsedValue < 0)
                    {
                        throw new Exception("算数溢出！");
                    }
                }
                catch (Exception)
                {
                    // Any rejected value for the consume-donate points setting is replaced with
                    // "1", so "-5" and "abc" both save as "1".
                    pointXSConsumeDonate = "1";
                }
                try
                {
                    int parsedValue = int.Parse(pointXSEqualMoney);
                    if (parsedValue < 0)
                    {
                        throw new Exception("算数溢出！");
                    }
                }
                catch (Exception)
                {
                    // A rejected value for the points-per-money setting becomes "10".
                    pointXSEqualMoney = "10";
                }
                // An empty or missing value for any of the seven drop-down switches defaults to
                // "1".
                if (string.IsNullOrEmpty(configCI_Apply_SM))
                {
                    configCI_Apply_SM = "1";
                }
                if (string.IsNullOrEmpty(configGift_Apply_SM))
                {
                    configGift_Apply_SM = "1";
                }
                if (string.IsNullOrEmpty(printWalletChargeBill))
                {
                    printWalletChargeBill = "1";
                }
                if (string.IsNullOrEmpty(printConsumeChargeBill))
                {
                    printConsumeChargeBill = "1";
                }
                if (string.IsNullOrEmpty(configNMWCharged))
                {
                    configNMWCharged = "1";
                }
                if (string.IsNullOrEmpty(configNMWWithdrawed))
                {
                    configNMWWithdrawed = "1";
                }
                if (string.IsNullOrEmpty(configNMWConsumed))
                {
                    configNMWConsumed = "1";
                }
            }
            catch (Exception err)
            {
                errorInfo = "数据赋值及校验失败：" + err.Message;
                return false;
            }
            //数据保存
            try
            {
                // Every key is attempted whatever happened to earlier ones, and each failed update
                // adds one message, so a single bad key does not stop the rest from saving.
                List<string> msgList = new List<string>();//临时保存消息
                // The keys written here are the same ones Page_Load reads through GetConfigValue.
                // A new setting needs both a read and a write under the same key.
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_NAME", companyName))
                {
                    msgList.Add("保存“单位名称”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_PHONE", companyPhone))
                {
                    msgList.Add("保存“单位电话”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("COMPANY_ADDRESS", companyAddress))
                {
                    msgList.Add("保存“单位地址”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("POINT_XS_CONSUME_DONATE", pointXSConsumeDonate))
                {
                    msgList.Add("保存“每消费1元赠送积分”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("POINT_XS_EQUAL_MONEY", pointXSEqualMoney))
                {
                    msgList.Add("保存“每多少个积分可抵1元消费用”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("CHARGEITEM_APPLY_STOCKMANAGE", configCI_Apply_SM))
                {
                    msgList.Add("保存“是否启用商品库存管理”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("GIFT_APPLY_STOCKMANAGE", configGift_Apply_SM))
                {
                    msgList.Add("保存“是否启用礼品库存管理”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRINT_WALLET_CHARGE_BILL", printWalletChargeBill))
                {
                    msgList.Add("保存“充值后是否打印小票”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("PRINT_CONSUME_CHARGE_BILL", printConsumeChargeBill))
                {
                    msgList.Add("保存“消费后是否打印小票”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("NOTIFY_MEMBER_WHEN_CHARGED", configNMWCharged))
                {
                    msgList.Add("保存“充值后是否短信通知”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("NOTIFY_MEMBER_WHEN_WITHDRAWED", configNMWWithdrawed))
                {
                    msgList.Add("保存“提现后是否短信通知”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("NOTIFY_MEMBER_WHEN_CONSUMED", configNMWConsumed))
                {
                    msgList.Add("保存“消费后是否短信通知”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("BILL_CUSTOM_INFO", configBillCustomInfo))
                {
                    msgList.Add("保存“充值、消费小票底部文字”失败！");
                }

                // With no failure messages the status is "1". Otherwise it is "2", and the
                // messages are joined with "<br/>" into errorInfo.
                if (msgList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (msgList.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string info in msgList)
                    {
                        errorInfo += info + "<br/>";
                    }
                }

                //重置缓存
                if (Cache["SYSTEM_BIZCONFIG"] != null)
                {
                    // The cache entry is also removed after a partial failure, because the keys
                    // that did save have changed.
                    Cache.Remove("SYSTEM_BIZCONFIG");
                }
                // true means the update loop finished; whether every key was saved is carried by
                // saveStatus.
                return true;
            }
            catch (Exception err)
            {
                // An exception leaves in place any keys updated before it, and the cache entry is
                // not removed on this path.
                errorInfo = "执行保存时发生异常：" + err.Message;
                return false;
            }
        }

        #endregion
    }
}
