/*
 * Lets an administrator view and change the portal's site-wide settings, which are stored as
 * key/value config items. A first GET loads every item once into a DataTable and fills the text
 * boxes and the two drop-down lists by key through GetConfigValue. A request with act=save runs
 * Save instead. Save reads the posted fields, writes each key to the database separately and then
 * reloads the system config. Page_Load turns Save's result, its status "1" for all saved or "2"
 * for some failed, and its error text into ResponseOk or ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core;             //引入Config命名空间
using PRINENOR.Modules.Portal.Core.Config;        //引入SystemConfig命名空间

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// 综合设置页面
    /// </summary>
    public partial class system_config : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //扩展请求
            string strAct = Request.QueryString["act"];
            // A non-empty "act" makes this an action call answered by ResponseOk or ResponseError,
            // and the form is not rendered.
            if (!string.IsNullOrEmpty(strAct))
            {
                // Lower-casing lets "Save" or "SAVE" reach the save case as well.
                strAct = strAct.ToLower();

                // These defaults mean nothing was done. An act other than save leaves blnResult
                // false and strErrorInfo null, which leads to the unknown-parameter message below.
                bool blnResult = false;
                string strSaveResult = null;
                string strErrorInfo = null;

                switch (strAct)
                {
                    case "save":
                        {
                            // Save returns false only when reading the form or saving throws, with
                            // strErrorInfo holding the message. True means the updates ran and
                            // strSaveResult is "1" or "2".
                            blnResult = Save(out strSaveResult, out strErrorInfo);
                            break;
                        }
                }

                if (blnResult)
                {
                    // Save only returns true after setting saveStatus to "1" or "2", so the "0"
                    // branch is not reached from Save as written.
                    if (strSaveResult == "0")
                    {
                        this.ResponseError("保存失败！");
                        return;
                    }
                    else if (strSaveResult == "1")
                    {
                        this.ResponseOk();
                        return;
                    }
                    else if (strSaveResult == "2")
                    {
                        // strErrorInfo already ends each failed item with "<br/>". With failures A
                        // and B the reply is the prefix, then "<br/>", then "A<br/>B<br/>".
                        this.ResponseError("部分设置项保存失败：<br/>" + strErrorInfo);
                        return;
                    }
                }
                else
                {
                    // Covers an unknown act, where Save never ran and no message was set.
                    if (string.IsNullOrEmpty(strErrorInfo))
                    {
                        strErrorInfo = "未知的参数值：act=" + strAct;
                    }
                    // When Save itself failed, its exception text is passed on unchanged.
                    this.ResponseError(strErrorInfo);
                }

                // Ends the action call here so the form-loading code below never runs for it.
                return;
            }

            //
            if (!this.Page.IsPostBack)
            {
                //加载数据
                DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();

                // A key missing from the config table throws in GetConfigValue and ends the load.
                this.txtPortalName.Text = this.GetConfigValue(dtbConfigData, "PORTAL_NAME");
                // Every lookup filters the same in-memory table, so the database is read once per
                // page load and not once per field.
                this.txtPortalPhone.Text = this.GetConfigValue(dtbConfigData, "PORTAL_PHONE");

                this.txtPortalSEOTitle.Text = this.GetConfigValue(dtbConfigData, "PORTAL_SEO_TITLE");
                this.txtPortalSEOKeywords.Text = this.GetConfigValue(dtbConfigData, "PORTAL_SEO_KEYWORDS");
                this.txtPortalSEODescription.Text = this.GetConfigValue(dtbConfigData, "PORTAL_SEO_DESCRIPTION");

                this.txtPortalICPNo.Text = this.GetConfigValue(dtbConfigData, "PORTAL_ICP_NO");
                this.txtPortalCopyright.Text = this.GetConfigValue(dtbConfigData, "PORTAL_COPYRIGHT");
                this.txtPortalStatScripts.Text = this.GetConfigValue(dtbConfigData, "PORTAL_STATSCRIPTS");
                this.txtPortalCustomInfo.Text = this.GetConfigValue(dtbConfigData, "PORTAL_CUSTOM_INFO");

                // The two lists are wrapped separately, so a bad stored value in one does not keep
                // the other from being selected.
                try
                {
                    // A stored value that is not among the list items throws on assignment; the
                    // catch leaves the list with no selection.
                    this.ddlProductDataFrom.ClearSelection();
                    this.ddlProductDataFrom.SelectedValue = this.GetConfigValue(dtbConfigData, "PRODUCT_DATAFROM");
                }
                catch
                {

                }

                try
                {
                    this.ddlMemberEnabled.ClearSelection();
                    this.ddlMemberEnabled.SelectedValue = this.GetConfigValue(dtbConfigData, "MEMBER_ENABLED");
                }
                catch
                { 
                
                }
            }
        }

        #region fields

        /// <summary>
        /// The key is joined into a DataTable.Select filter, so it must not contain a quote, and
        /// indexing [0] throws when no row matches.
        /// </summary>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // For key "PORTAL_NAME" the filter is ConfigKey='PORTAL_NAME'. If several rows share a
            // key, the first row Select returns is used, and a DBNull value becomes an empty
            // string.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        #endregion

        #region methods

        /// <summary>
        /// 保存表单数据
        /// </summary>
        /// <param name="saveStatus"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // Both out values are set before any work, so every return path, including the early
            // failure returns, hands back a defined status and message.
            saveStatus = "0";
            errorInfo = string.Empty;

            string strPortalName = "";
            string strPortalPhone = "";

            string strPortalSEOTitle = "";
            string strPortalSEOKeywords = "";
            string strPortalSEODescription = "";

            string strPortalICPNo = "";
            string strPortalCopyright = "";
            string strPortalStatScripts = "";
            string strPortalCustomInfo = "";

            string strPDF = "";
            string strME = "";

            //字段校验及赋值
            try
            {
                // Fields are read by their posted names; a field that is not posted comes back
                // null and is passed to the update as null.
                strPortalName = this.Request.Form["txtPortalName"];
                strPortalPhone = this.Request.Form["txtPortalPhone"];
                strPortalSEOTitle = this.Request.Form["txtPortalSEOTitle"];
                strPortalSEOKeywords = this.Request.Form["txtPortalSEOKeywords"];
                strPortalSEODescription = this.Request.Form["txtPortalSEODescription"];
                strPortalICPNo = this.Request.Form["txtPortalICPNo"];
                strPortalCopyright = this.Request.Form["txtPortalCopyright"];
                strPortalStatScripts = this.Request.Form["txtPortalStatScripts"];
                strPortalCustomInfo = this.Request.Form["txtPortalCustomInfo"];
                strPDF = this.Request.Form["ddlProductDataFrom"];
                strME = this.Request.Form["ddlMemberEnabled"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                // Returning here means nothing is written to the database when reading the form
                // fails.
                return false;
            }

            //保存
            try
            {
                // Holds one message for each key whose update returned false, in the order the
                // keys are saved.
                List<string> arrErrors = new List<string>();

                // Keys are updated one at a time with no transaction; failures are collected and
                // the remaining updates still run.
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_NAME", strPortalName))
                {
                    arrErrors.Add("保存“网站名称”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_PHONE", strPortalPhone))
                {
                    arrErrors.Add("保存“服务电话”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_SEO_TITLE", strPortalSEOTitle))
                {
                    arrErrors.Add("保存“SEO-Title”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_SEO_KEYWORDS", strPortalSEOKeywords))
                {
                    arrErrors.Add("保存“SEO-Keywords”失败！");
                }
                
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_SEO_DESCRIPTION", strPortalSEODescription))
                {
                    arrErrors.Add("保存“SEO-Description”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_ICP_NO", strPortalICPNo))
                {
                    arrErrors.Add("保存“ICP备案号”失败！");
                }
                
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_COPYRIGHT", strPortalCopyright))
                {
                    arrErrors.Add("保存“版权描述”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_STATSCRIPTS", strPortalStatScripts))
                {
                    arrErrors.Add("保存“统计脚本”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PORTAL_CUSTOM_INFO", strPortalCustomInfo))
                {
                    arrErrors.Add("保存“自定义信息”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("PRODUCT_DATAFROM", strPDF))
                {
                    arrErrors.Add("保存“商品/服务项目数据来源”失败！");
                }

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_ENABLED", strME))
                {
                    arrErrors.Add("保存“是否启用会员功能”失败！");
                }

                // No failures give status "1". Any failure gives "2", and the messages are joined
                // into errorInfo.
                if (arrErrors.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (arrErrors.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string strErrorInfo in arrErrors)
                    {
                        // Each message is followed by "<br/>" so the caller's HTML reply shows one
                        // failure per line.
                        errorInfo += strErrorInfo + "<br/>";
                    }
                }

                //重新加载系统配置
                this.ReloadSystemConfig();

                // Returns true even when some keys failed. A partial failure is reported through
                // saveStatus "2", not through the return value.
                return true;
            }
            catch (Exception ex)
            {
                // This is also reached when ReloadSystemConfig throws after every update has been
                // written, so a false result here does not mean nothing was saved.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
