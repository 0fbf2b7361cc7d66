/*
 * Edits the member-center settings kept in two config tables. A plain request fills the dropdowns
 * and text boxes from SystemConfig.BizConfig and the two long texts from SystemConfig.BizConfig2.
 * A request carrying act=save writes them back: Save reads the posted form fields by control name,
 * updates each key separately and collects one message per failed key. It then reports a status
 * string that Page_Load turns into ResponseOk or ResponseError. "1" means every update succeeded
 * and "2" means some failed, while Save returns false only when an exception stops it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using PRINENOR.FX.WebBase;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.basic
{
    public class member_config : BasePage_Edit
    {
        /// <summary>
        /// Filled from BizConfig2 on first load and from the posted txtAgreementContent and
        /// txtWithdrawGuide fields on save; they are protected fields rather than server controls,
        /// so the page markup reads them directly.
        /// </summary>
        protected string memberAgreementContent;
        protected string memberWithdrawGuide;
        protected HtmlForm Form1;
        protected DropDownList ddlMyCenterEnabled;
        protected DropDownList ddlMemberRegEnabled;
        protected DropDownList ddlMemberCanEditPersonalInfo;
        protected DropDownList ddlMemberWithdrawEnabled;
        protected PRINENOR.Controls.TextBox txtMemberAgreementName;
        protected PRINENOR.Controls.TextBox txtCustomBanner;
        protected PRINENOR.Controls.TextBox txtCustomBannerLink;
        protected PRINENOR.Controls.TextBox txtCustomBannerMobile;
        protected PRINENOR.Controls.TextBox txtCustomBannerMobileLink;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an action request answered through ResponseOk/ResponseError;
            // with no act the request is handled as a normal page view that loads the settings.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                #region 执行操作
                #region Common Action
                bool result = false;
                string saveStatus = null;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        // Save always assigns both out values, setting saveStatus to "0" and
                        // errorInfo to empty before anything else runs.
                        result = Save(out saveStatus, out errorInfo);
                        break;
                }

                if (result)
                {
                    // The three status strings map to a plain failure, success, and partial
                    // failure that lists the failed items.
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
                        // errorInfo already ends each failed item with "<br/>", so the items
                        // appear one per line after the heading.
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    // When result is false, whatever errorInfo holds at this point is sent as the
                    // error text.
                    ResponseError(errorInfo);
                }
                #endregion

                #endregion
            }
            else
            {
                #region 加载会员配置
                // Loading only on the first GET keeps a postback from overwriting values the user
                // has just changed.
                if (!Page.IsPostBack)
                {
                    // The whole config table is read once here, and each key is then looked up in
                    // memory by GetConfigValue.
                    DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();
                    try
                    {
                        // Each dropdown sits in its own try block: a missing key or a stored value
                        // that is not among the dropdown's items throws, and the empty catch
                        // leaves that dropdown cleared without stopping the others.
                        ddlMyCenterEnabled.ClearSelection();
                        ddlMyCenterEnabled.SelectedValue = GetConfigValue(dtbConfigData, "MYCENTER_ENABLED");
                    }
                    catch { }

                    try
                    {
                        ddlMemberRegEnabled.ClearSelection();
                        ddlMemberRegEnabled.SelectedValue = GetConfigValue(dtbConfigData, "MEMBER_REG_ENABLED");
                    }
                    catch { }

                    try
                    {
                        ddlMemberCanEditPersonalInfo.ClearSelection();
                        ddlMemberCanEditPersonalInfo.SelectedValue = GetConfigValue(dtbConfigData, "MEMBER_CAN_EDITPERSONALINFO");
                    }
                    catch { }

                    try
                    {
                        ddlMemberWithdrawEnabled.ClearSelection();
                        ddlMemberWithdrawEnabled.SelectedValue = GetConfigValue(dtbConfigData, "MEMBER_WITHDRAW_ENABLED");
                    }
                    catch { }

                    // Unlike the dropdowns, these lookups are not wrapped, so a key missing from
                    // the table throws out of Page_Load.
                    txtMemberAgreementName.Text = GetConfigValue(dtbConfigData, "MEMBER_AGREEMENT_NAME");
                    txtCustomBanner.Text = GetConfigValue(dtbConfigData, "MYCENTER_BANNER");
                    txtCustomBannerLink.Text = GetConfigValue(dtbConfigData, "MYCENTER_BANNER_LINK");
                    txtCustomBannerMobile.Text = GetConfigValue(dtbConfigData, "MYCENTER_MOBILE_BANNER");
                    txtCustomBannerMobileLink.Text = GetConfigValue(dtbConfigData, "MYCENTER_MOBILE_BANNER_LINK");

                    //备用参数，如会员注册/服务协议内容用的最多
                    DataTable dtbConfigData2 = SystemConfig.BizConfig2.GetConfigItemDataList();
                    // The long texts come from the second config source, BizConfig2, and are saved
                    // back through it as well.
                    memberAgreementContent = GetConfigValue(dtbConfigData2, "MEMBER_AGREEMENT_CONTENT");
                    memberWithdrawGuide = GetConfigValue(dtbConfigData2, "MEMBER_WITHDRAW_GUIDE");
                }
                #endregion
            }
        }


        /// <summary>
        /// Builds a DataTable.Select filter from the key, so "MYCENTER_ENABLED" becomes
        /// ConfigKey='MYCENTER_ENABLED'. The value of the first matching row is returned as text;
        /// with no match, rowArr[0] throws IndexOutOfRangeException.
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            DataRow[] rowArr = dtbConfigData.Select("ConfigKey='" + key + "'");
            return rowArr[0]["ConfigValue"].ToString();
        }

        private bool Save(out string saveStatus, out string errorInfo)
        {
            // These defaults hold if the method returns early from the first catch.
            saveStatus = "0";
            errorInfo = string.Empty;

            #region 获取界面数据
            string customBanner = "";
            string customBannerLink = "";
            string customBannerMobile = "";
            string customBannerMobileLink = "";
            string myCenterEnabled = "";
            string memberRegEnabled = "";
            string memberCanEditPersonalInfo = "";
            string memberWithdrawEnabled = "";
            string memberAgreementName = "";
            try
            {
                // Fields are read by raw form name, so the names in the markup must match these
                // strings exactly. An absent field reads as null and is passed to the update
                // unchanged.
                customBanner = Request.Form["txtCustomBanner"];
                customBannerLink = Request.Form["txtCustomBannerLink"];
                customBannerMobile = Request.Form["txtCustomBannerMobile"];
                customBannerMobileLink = Request.Form["txtCustomBannerMobileLink"];
                myCenterEnabled = Request.Form["ddlMyCenterEnabled"];
                memberRegEnabled = Request.Form["ddlMemberRegEnabled"];
                memberCanEditPersonalInfo = Request.Form["ddlMemberCanEditPersonalInfo"];
                memberWithdrawEnabled = Request.Form["ddlMemberWithdrawEnabled"];
                memberAgreementName = Request.Form["txtMemberAgreementName"];

                // The two long texts are written into the page fields rather than locals, so they
                // also stay available to the page afterwards.
                memberAgreementContent = Request.Form["txtAgreementContent"];
                memberWithdrawGuide = Request.Form["txtWithdrawGuide"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            try
            {
                // Each key is updated independently; a failed update only adds a message, and
                // later keys are still attempted.
                List<string> errorInfoList = new List<string>();

                #region 执行保存逻辑
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_ENABLED", myCenterEnabled))
                {
                    errorInfoList.Add("保存“是否启用会员中心”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_REG_ENABLED", memberRegEnabled))
                {
                    errorInfoList.Add("保存“是否开放会员注册功能”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_CAN_EDITPERSONALINFO", memberCanEditPersonalInfo))
                {
                    errorInfoList.Add("保存“会员是否可以自行修改人信息”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_WITHDRAW_ENABLED", memberWithdrawEnabled))
                {
                    errorInfoList.Add("保存“是否开放会员提现功能”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_BANNER", customBanner))
                {
                    errorInfoList.Add("保存“自助平台（PC版）Banner”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_BANNER_LINK", customBannerLink))
                {
                    errorInfoList.Add("保存“PC版Banner链接网址”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER", customBannerMobile))
                {
                    errorInfoList.Add("保存“自助平台（手机版）Banner”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER_LINK", customBannerMobileLink))
                {
                    errorInfoList.Add("保存“手机版Banner链接网址”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MYCENTER_MOBILE_BANNER_LINK", customBannerMobileLink))
                {
                    errorInfoList.Add("保存“手机版Banner链接网址”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_AGREEMENT_NAME", memberAgreementName))
                {
                    errorInfoList.Add("保存“会员注册/服务协议名称”失败！");
                }

                // The agreement content and withdraw guide go to BizConfig2, the same source
                // Page_Load reads them from.
                if (!SystemConfig.BizConfig2.UpdateConfigItemToDB("MEMBER_AGREEMENT_CONTENT", memberAgreementContent))
                {
                    errorInfoList.Add("保存“会员注册/服务协议内容”失败！");
                }

                if (!SystemConfig.BizConfig2.UpdateConfigItemToDB("MEMBER_WITHDRAW_GUIDE", memberWithdrawGuide))
                {
                    errorInfoList.Add("保存“会员提现说明”失败！");
                }

                //最后的显示
                if (errorInfoList.Count == 0)
                {
                    // Example: if two updates fail, the status is "2" and errorInfo is
                    // "msgA<br/>msgB<br/>".
                    saveStatus = "1";
                }
                else if (errorInfoList.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string item in errorInfoList)
                    {
                        errorInfo += item + "<br/>";
                    }
                }
                #endregion

                #region 清除网站所有缓存
                // This runs after every update attempt, whether or not any failed, so the cached
                // SYSTEM_BIZCONFIG entry is dropped either way.
                if (Cache["SYSTEM_BIZCONFIG"] != null)
                {
                    Cache.Remove("SYSTEM_BIZCONFIG");
                }

                #endregion

                // True means the save attempt ran to the end; whether the individual keys were
                // stored is reported through saveStatus.
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
