/*
 * Edits the IP access-limit settings that are stored as system config items. On a first GET,
 * Page_Load reads all config rows once, pre-selects the two radio lists and fills the IP list text
 * box through GetConfigValue. When the query string carries act, the request is handled as an ajax
 * call. Only act=save is handled: Save reads the posted form fields, writes each of the three keys
 * on its own and reloads the configuration, and Page_Load turns its status code into an ok or
 * error response. Save returns false only on an exception, so partial write failures come back as
 * true with status 2.
 */
#region 引用命名空间
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Utils;

using System;
using System.Data;
using System.Collections.Generic;
#endregion

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 编辑界面（代码隐藏类）
    /// </summary>
    public partial class system_iplimit_config : BasePage_Edit
    {
        #region 页面事件处理

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act puts the page into ajax mode, and lowercasing it lets any casing of
            // save match the case below.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))//通过ajax发起的调用
            {
                action = action.ToLower();
                bool completed = false;
                string saveStatus = null;
                string errorInfo = null;

                switch (action)
                {
                    case "save":
                        completed = Save(out saveStatus, out errorInfo);
                        break;
                    default:
                        break;
                }
                if (completed)
                {
                    if (string.Compare(saveStatus, "0") == 0)
                        ResponseError("保存失败！");
                    else if (string.Compare(saveStatus, "1") == 0)
                        ResponseOk();
                    else if (string.Compare(saveStatus, "2") == 0)
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                }
                else
                {
                    // completed stays false both for an unknown act and for an exception in Save,
                    // and only the unknown act leaves errorInfo empty, so for example act=delete
                    // produces the message that names act=delete.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + action;
                    ResponseError(errorInfo);
                }
                // Returning here keeps ajax calls from running the data binding below.
                return;
            }

            if (!Page.IsPostBack)
            {
                #region 绑定数据
                // All config rows are fetched once and shared by every GetConfigValue lookup
                // below.
                DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();

                #region 绑定静态HTML的值

                // 访问限制
                try
                {
                    // If the key row is missing, or no radio item has the stored value
                    // (FindByValue then returns null), the exception is swallowed and the list is
                    // left with nothing selected, because ClearSelection already ran.
                    string propVisitLimitByIP = GetConfigValue(dtbConfigData, "VISIT_LIMIT_BY_IP");
                    this.rbnVisitLimitByIP.ClearSelection();
                    this.rbnVisitLimitByIP.Items.FindByValue(propVisitLimitByIP).Selected = true;
                }
                catch
                { }

                // 限制方式
                try
                {
                    string propVisitIPLimitMode = GetConfigValue(dtbConfigData, "VISIT_IPLIMIT_MODE");
                    this.rbnVisitIPLimitMode.ClearSelection();
                    this.rbnVisitIPLimitMode.Items.FindByValue(propVisitIPLimitMode).Selected = true;
                }
                catch
                { }

                // 限制的IP清单
                string propVisitIPLimitList = GetConfigValue(dtbConfigData, "VISIT_IPLIMIT_LIST");
                this.txtVisitIPLimitList.Text = propVisitIPLimitList;
                #endregion 绑定静态HTML的值

                #endregion 绑定数据
            }
        }
        #endregion 页面事件处理

        #region 操作响应方式
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Filters the rows on ConfigKey and takes the first match; with no match the [0] index
            // throws, which the radio-list callers absorb in their try blocks.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>
        /// 保存
        /// </summary>        
        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";     //标识是否保存成功（成功：1，失败：0，其他：2）
            errorInfo = string.Empty;  //失败信息 或 其他需要的信息
            string propVisitLimitByIP = "";
            string propVisitIPLimitMode = "";
            string propVisitIPLimitList = "";
            try
            {
                /*数据赋值及校验*/
                propVisitLimitByIP = Request.Form["rbnVisitLimitByIP"];     //访问限制
                propVisitIPLimitMode = Request.Form["rbnVisitIPLimitMode"];   //限制方式
                propVisitIPLimitList = Request.Form["txtVisitIPLimitList"];   //限制的IP清单

                // Missing form fields fall back to defaults (limit 0, mode 1, empty list), so each
                // key always gets a non-null value to write.
                if (string.IsNullOrEmpty(propVisitLimitByIP))
                    propVisitLimitByIP = "0";

                if (string.IsNullOrEmpty(propVisitIPLimitMode))
                    propVisitIPLimitMode = "1";

                if (string.IsNullOrEmpty(propVisitIPLimitList))
                    propVisitIPLimitList = "";
               
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            /*分别保存*/
            try
            {
                // Each key is written separately so that one failed write does not stop the
                // others, and every failure is collected as a message.
                List<string> failSettingItems = new List<string>();

                /*40 保存“访问限制”*/

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("VISIT_LIMIT_BY_IP", propVisitLimitByIP))
                    failSettingItems.Add("保存“IP访问限制”失败！");
                /*41 保存“限制方式”*/

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("VISIT_IPLIMIT_MODE", propVisitIPLimitMode))
                    failSettingItems.Add("保存“IP限制方式”失败！");
                /*42 保存“限定IP清单”*/

                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("VISIT_IPLIMIT_LIST", propVisitIPLimitList))
                    failSettingItems.Add("保存“限定IP清单”失败！");
                if (failSettingItems.Count == 0) // 全部项保存成功
                    saveStatus = "1";
                else if (failSettingItems.Count > 0)// 部分项保存失败
                {
                    // Messages are joined with <br/>, so two failures A and B give "A<br/>B<br/>",
                    // which Page_Load prefixes with its partial-failure text.
                    saveStatus = "2";
                    foreach (string failSettingItem in failSettingItems)
                    {
                        errorInfo += failSettingItem + "<br/>";
                    }
                }

                /* 变动了站点配置信息，重新加载以使立即生效，不需要等到Session过期重新登陆 */
                base.ReloadSystemConfig();

                // True means all writes were attempted, and the reload above runs even when some
                // of them failed; the outcome is carried in saveStatus.
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion 操作响应方式
    }
}
