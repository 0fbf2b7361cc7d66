/*
 * Serves the shop's system settings admin page in two modes, chosen by the act query value. With
 * no act, the first request loads every config row once and copies twelve keyed values into the
 * page's text boxes through GetConfigValue. With act=save, Save reads the same twelve fields from
 * the posted form and writes each key to the database on its own, collecting a message for each
 * key that fails. It then reloads the system config, and Page_Load turns Save's returned flag and
 * status into an OK or error response.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Admin.basic
{
    /// <summary>
    /// 系统设置
    /// </summary>
    public partial class system_config : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The act value selects the mode; a missing or empty value falls through to normal
            // page rendering below.
            string action = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(action))
            {
                // Lowercased so that act=Save or act=SAVE still matches the "save" case.
                action = action.ToLower();

                // This is true only when Save ran to completion. An unknown act
                // value or an exception inside Save leaves it false.
                bool actSuccess = false;//操作成功标记
                // Filled by Save: "0" means unknown error, "1" means every item saved, "2" means
                // at least one item failed.
                string saveStatus = null;//结果标记
                string errorInfo = null;//出错信息
                // Only "save" is handled; any other act leaves actSuccess false and errorInfo
                // null, which leads to the unknown-parameter message below.
                switch (action)
                {
                    case "save":
                        actSuccess = this.Save(out saveStatus, out errorInfo);
                        break;

                    default:
                        break;
                }
                // Only flags "0", "1" and "2" produce a response here. Save never returns true
                // with saveStatus still "0", because it always sets "1" or "2" before returning true.
                if (actSuccess)
                {
                    if (saveStatus == "0")
                    {
                        ResponseError("保存失败！");
                    }
                    else if (saveStatus == "1")
                    {
                        ResponseOk();
                    }
                    else if (saveStatus == "2")
                    {
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                    }
                }
                else
                {
                    // Save sets errorInfo on each of its false returns, so an empty value here
                    // means act matched no case; act=delete, for example, yields the message with
                    // act=delete appended.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }
                    ResponseError(errorInfo);
                }
            }
            else
            {
                // Fields are filled only on the first request, so values posted back by the form
                // are not overwritten with stored ones.
                if (!Page.IsPostBack)
                {
                    // One call fetches all config rows, and each lookup below filters this one
                    // table.
                    DataTable dtbConfigData = Core.Config.SystemConfig.BizConfig.GetConfigItemDataList();
                    txtShopName.Text = GetConfigValue(dtbConfigData, "SHOP_NAME");
                    txtShopPhone.Text = GetConfigValue(dtbConfigData, "SHOP_PHONE");
                    txtShopSEOTitle.Text = GetConfigValue(dtbConfigData, "SHOP_SEO_TITLE");
                    txtShopSEOKeywords.Text = GetConfigValue(dtbConfigData, "SHOP_SEO_KEYWORDS");
                    txtShopSEODescription.Text = GetConfigValue(dtbConfigData, "SHOP_SEO_DESCRIPTION");
                    txtShopICPNo.Text = GetConfigValue(dtbConfigData, "SHOP_ICP_NO");
                    txtShopCopyright.Text = GetConfigValue(dtbConfigData, "SHOP_COPYRIGHT");
                    txtShopStatScripts.Text = GetConfigValue(dtbConfigData, "SHOP_STATSCRIPTS");
                    txtShopCustomInfo.Text = GetConfigValue(dtbConfigData, "SHOP_CUSTOM_INFO");
                    txtCustomerServiceHotline.Text = GetConfigValue(dtbConfigData, "CUSTOMER_SERVICE_HOTLINE");
                    txtCustomerServiceWorkingHours.Text = GetConfigValue(dtbConfigData, "CUSTOMER_SERVICE_WORKINGHOURS");
                    txtSystemAuthCode.Text = GetConfigValue(dtbConfigData, "SYSTEM_AUTH_CODE");
                }
            }
        }

        /// <summary>
        /// 获取配置项值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Builds a DataTable filter such as ConfigKey='SHOP_NAME' and returns ConfigValue from
            // the first matching row. A key with no row leaves the array empty, and [0] then
            // throws IndexOutOfRangeException. A DBNull value becomes an empty string through
            // ToString.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>
        /// 数据保存
        /// </summary>
        /// <returns>保存是否成功</returns>
        bool Save(out string saveStatus, out string errorInfo)
        {
            // Starts at "0" so any early return keeps the unknown-error status; errorInfo starts
            // empty so failure messages can be appended to it.
            saveStatus = "0";//未知错误
            errorInfo = string.Empty;

            // These defaults are overwritten below, and Request.Form returns null for a field that
            // was not posted, so the update calls can receive null.
            string _txtShopName = "";
            string _txtShopPhone = "";
            string _txtShopSEOTitle = "";
            string _txtShopSEOKeywords = "";
            string _txtShopSEODescription = "";
            string _txtShopICPNo = "";
            string _txtShopCopyright = "";
            string _txtShopStatScripts = "";
            string _txtShopCustomInfo = "";
            string _txtCustomerServiceHotline = "";
            string _txtCustomerServiceWorkingHours = "";
            string _txtSystemAuthCode = "";

            // Form reading has its own try, so a failure here is reported as a data-assignment
            // error and nothing is written to the database.
            try
            {
                _txtShopName = Request.Form["txtShopName"];
                _txtShopPhone = Request.Form["txtShopPhone"];
                _txtShopSEOTitle = Request.Form["txtShopSEOTitle"];
                _txtShopSEOKeywords = Request.Form["txtShopSEOKeywords"];
                _txtShopSEODescription = Request.Form["txtShopSEODescription"];
                _txtShopICPNo = Request.Form["txtShopICPNo"];
                _txtShopCopyright = Request.Form["txtShopCopyright"];
                _txtShopStatScripts = Request.Form["txtShopStatScripts"];
                _txtShopCustomInfo = Request.Form["txtShopCustomInfo"];
                _txtCustomerServiceHotline = Request.Form["txtCustomerServiceHotline"];
                _txtCustomerServiceWorkingHours = Request.Form["txtCustomerServiceWorkingHours"];
                _txtSystemAuthCode = Request.Form["txtSystemAuthCode"];
            }
            catch (Exception ex)
            {
                errorInfo ="数据赋值及校验失败："+ ex.Message;
                return false;
            }

            try
            {
                // Each key is saved independently: a false return from one update only adds its
                // message, and the remaining keys are still attempted, so a partial save is
                // possible.
                List<string> saveItemNameList = new List<string>();
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_NAME", _txtShopName))
                {
                    saveItemNameList.Add("保存“商城名称”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_PHONE", _txtShopPhone))
                {
                    saveItemNameList.Add("保存“服务电话”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_SEO_TITLE", _txtShopSEOTitle))
                {
                    saveItemNameList.Add("保存“SEO-Title”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_SEO_KEYWORDS", _txtShopSEOKeywords))
                {
                    saveItemNameList.Add("保存“SEO-Keywords”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_SEO_DESCRIPTION", _txtShopSEODescription))
                {
                    saveItemNameList.Add("保存“SEO-Description”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_ICP_NO", _txtShopICPNo))
                {
                    saveItemNameList.Add("保存“ICP备案号”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_COPYRIGHT", _txtShopCopyright))
                {
                    saveItemNameList.Add("保存“版权描述”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_STATSCRIPTS", _txtShopStatScripts))
                {
                    saveItemNameList.Add("保存“统计脚本”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SHOP_CUSTOM_INFO", _txtShopCustomInfo))
                {
                    saveItemNameList.Add("保存“自定义信息”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("CUSTOMER_SERVICE_HOTLINE", _txtCustomerServiceHotline))
                {
                    saveItemNameList.Add("保存“客服热线”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("CUSTOMER_SERVICE_WORKINGHOURS", _txtCustomerServiceWorkingHours))
                {
                    saveItemNameList.Add("保存“客服工作时间”失败！");
                }
                if (!Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_AUTH_CODE", _txtSystemAuthCode))
                {
                    saveItemNameList.Add("保存“系统授权码”失败！");
                }

                // With no failures the status is "1". Otherwise it is "2", and errorInfo joins the
                // messages; failures on SHOP_PHONE and SHOP_ICP_NO, for example, give two
                // messages, each followed by <br/>.
                if (saveItemNameList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (saveItemNameList.Count > 0)
                {
                    saveStatus = "2";//部分保存失败

                    foreach (string actionItemName in saveItemNameList)
                    {
                        errorInfo += actionItemName + "<br/>";
                    }
                }

                // The reload also runs after partial failures, so keys that did save take effect;
                // it is skipped only when an exception reaches the catch.
                ReloadSystemConfig();

                return true;
            }
            catch (Exception ex)
            {
                // An exception from an update or from the reload returns false, so Page_Load shows
                // this message instead of the status; updates completed before the exception stay
                // written.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
