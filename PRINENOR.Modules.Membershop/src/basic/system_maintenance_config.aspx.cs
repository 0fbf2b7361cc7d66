/*
 * Edits the system run mode and the maintenance password kept in system config, with the password
 * stored encrypted. A first GET binds the run-mode radio list and shows the password decrypted
 * with the Rijndael provider. An ajax request with act=save goes to Save, and Page_Load turns
 * Save's status code into an ok or error response. Save checks the password only when the run mode
 * is not 1 and writes both keys separately. It then sets the State of the administrator user row
 * according to the mode and reloads the configuration.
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
    public partial class system_maintenance_config : BasePage_Edit
    {
        #region 页面事件处理

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))//通过ajax发起的调用
            {
                // Lowercasing lets any casing of save match, while any other act value leaves
                // completed false and errorInfo null.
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
                    // Validation failures from Save, such as the password errors prefixed with
                    // 01|, arrive here with their own message and are sent unchanged; only an
                    // unknown act gets the generic text.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + action;
                    ResponseError(errorInfo);
                }
                return;
            }

            if (!Page.IsPostBack)
            {
                #region 绑定数据
                DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();

                #region 绑定静态HTML的值

                // 运行模式
                try
                {
                    // Setting SelectedValue to a value that is not in the list throws, and the
                    // catch leaves the list with nothing selected.
                    string propSystemRunMode = GetConfigValue(dtbConfigData, "SYSTEM_RUN_MODE");
                    this.rblSystemRunMode.ClearSelection();
                    this.rblSystemRunMode.SelectedValue = propSystemRunMode;
                }
                catch
                { }

                // 维护密码
                string propWebTitle = GetConfigValue(dtbConfigData, "SYSTEM_MAINTENANCE_PWD");
                try
                {
                    // An empty stored value leaves the box blank without decrypting, and a value
                    // that fails to decrypt shows the placeholder text instead.
                    if (!string.IsNullOrEmpty(propWebTitle))
                    {
                        this.txtSystemMaintenancePwd.Text = SecurityHelper.Decrypt(propWebTitle, CryptProvider.Rijndael);
                    }
                }
                catch
                {
                    this.txtSystemMaintenancePwd.Text = "维护密码读取失败……";
                }
                #endregion 绑定静态HTML的值

                #endregion 绑定数据
            }
        }
        #endregion 页面事件处理

        #region 操作响应方式
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Uses the first row whose ConfigKey matches; with no match the [0] index throws.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        /// <summary>
        /// 保存
        /// </summary>        
        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";     //标识是否保存成功（成功：1，失败：0，其他：2）
            errorInfo = string.Empty;  //失败信息 或 其他需要的信息
            string propSystemRunMode = "";
            string propSystemMaintenancePwd = "";
            try
            {
                /*数据赋值及校验*/
                propSystemRunMode = Request.Form["rblSystemRunMode"];     
                propSystemMaintenancePwd = Request.Form["txtSystemMaintenancePwd"];

                // A missing run mode defaults to 1, which skips the password checks.
                if (string.IsNullOrEmpty(propSystemRunMode))
                    propSystemRunMode = "1";

                if (propSystemRunMode != "1")
                {
                    if (string.IsNullOrEmpty(propSystemMaintenancePwd))
                    {
                        errorInfo = "01|[维护密码]不能为空";
                        return false;
                    }
                    // Length is checked on the plain text, so for example "abc" (3 characters) or
                    // a 21-character value returns false with the 01| message before anything is
                    // written.
                    if (propSystemMaintenancePwd.Length < 6 || propSystemMaintenancePwd.Length > 20)
                    {
                        errorInfo = "01|[维护密码]长度应在6 ~ 20个字符之间！";
                        return false;
                    }
                }
              
                // What gets written for the key is the encrypted form, and any exception thrown
                // here is reported like a validation failure with completed left false.
                propSystemMaintenancePwd = SecurityHelper.Encrypt(propSystemMaintenancePwd, CryptProvider.Rijndael);
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            /*分别保存*/
            try
            {
                // Both keys are written independently, and every failure is gathered as a message.
                List<string> failSettingItems = new List<string>();

                /*88 保存“运行模式”*/
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_RUN_MODE", propSystemRunMode))
                    failSettingItems.Add("保存“运行模式”失败！");
                /*89 保存“维护密码”*/
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("SYSTEM_MAINTENANCE_PWD", propSystemMaintenancePwd))
                    failSettingItems.Add("保存“维护密码”失败！");

                if (failSettingItems.Count == 0) // 全部项保存成功
                    saveStatus = "1";
                else if (failSettingItems.Count > 0)// 部分项保存失败
                {
                    // Failure messages are joined with <br/>, and status 2 still makes Save return
                    // true.
                    saveStatus = "2";
                    foreach (string failSettingItem in failSettingItems)
                    {
                        errorInfo += failSettingItem + "<br/>";
                    }
                }

                // 动态设置管理员账户被置为登陆或不登陆的状态
                if (propSystemRunMode == "1")
                {
                    // Mode 1 sets State to 2 on the administrator row and drops any maintenance
                    // login kept in Session, while every other mode sets State to 1. This step
                    // runs whatever the config writes returned.
                    DBUtils.ExecuteNonQuery("UPDATE ys_UPMS_Users SET State='2' WHERE UserID='administrator'");

                    // 清空管理员的维护登陆状态
                    if (Session["SYSTEM_MAINTENANCE_LOGININFO"] != null)
                        Session["SYSTEM_MAINTENANCE_LOGININFO"] = null;
                }
                else
                {
                    DBUtils.ExecuteNonQuery("UPDATE ys_UPMS_Users SET State='1' WHERE UserID='administrator'");
                } 

                /* 变动了站点配置信息，重新加载以使立即生效，不需要等到Session过期重新登陆 */
                base.ReloadSystemConfig();

                // True reports that every step ran; a partial write failure is carried in
                // saveStatus.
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
