/*
 * Reads and saves the database backup folder setting. On a normal first request, Page_Load reads
 * DATABASE_BACKUP_FOLDER from the business config table and puts it in the text box. It also
 * selects folder type "1" when the value starts with "/" and type "2" otherwise. With "act=save"
 * in the query string, Save checks the posted folder against the posted type and writes it to the
 * database. It then reloads the system config, and the page answers through ResponseOk or
 * ResponseError instead of rendering.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Model;
using PRINENOR.FX.Core.Config;


namespace PRINENOR.FX.Web.admin.tools
{
    public partial class database_backup_config : BasePage_Admin_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes "Save" and "SAVE" match the "save" case.
                act = act.ToLower();
                bool result = false;

                string saveStatus = null;
                string errorMsg = null;

                // Only "save" is handled; any other act leaves result false and errorMsg null,
                // which the fallback below turns into a message naming the unknown value.
                switch (act)
                {
                    case "save":
                        result = this.Save(out saveStatus, out errorMsg);
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                    return;
                }

                // Save sets errorMsg on every path that returns false, so an empty message here
                // can only mean the switch matched nothing.
                if (string.IsNullOrEmpty(errorMsg))
                    errorMsg = "未知的参数值：act=" + act;

                this.ResponseError(errorMsg);
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    DataTable dtbCorpConfig = SystemConfig.BizConfig.GetConfigItemDataList();
                    // Select()[0] throws when the key row is missing.
                    string backupFolder = GetConfigValue(dtbCorpConfig, "DATABASE_BACKUP_FOLDER");

                    // An empty stored value leaves the radio list at its markup default and the
                    // text box empty.
                    if (!string.IsNullOrEmpty(backupFolder))
                    {
                        //验证是否为虚拟目录
                        if (backupFolder.StartsWith("/"))
                        {
                            rblBackupFolderType.ClearSelection();
                            rblBackupFolderType.SelectedValue = "1";
                        }
                        else
                        {
                            rblBackupFolderType.ClearSelection();
                            rblBackupFolderType.SelectedValue = "2";
                        }
                    }

                    txtBackupFolder.Text = backupFolder;
                }
            }
        }

        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // The key is put into the filter expression as is; only constant keys are passed here.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        private bool Save(out string saveStatus, out string errorInfo)
        {
            saveStatus = "0";
            errorInfo = string.Empty;

            // These locals have the same names as the page controls and hide them, so the rest of
            // this method reads only the posted strings.
            string rblBackupFolderType = "";
            string txtBackupFolder = "";

            try
            {
                // The values come from the raw form post, since this runs outside the normal
                // postback.
                rblBackupFolderType = Request.Form["rblBackupFolderType"];
                txtBackupFolder = Request.Form["txtBackupFolder"];

                if (string.IsNullOrEmpty(txtBackupFolder))
                {
                    errorInfo = "[备份目录]不能为空！";
                    return false;
                }

                //校验是否配置了正确的目录类型
                if (rblBackupFolderType == "1")
                {
                    if (!txtBackupFolder.StartsWith("/"))
                    {
                        errorInfo = "[站内目录]必须以“/”开头！";
                        return false;
                    }
                }
                else if (rblBackupFolderType == "2")
                {
                    if (txtBackupFolder.StartsWith("/"))
                    {
                        errorInfo = "[站外目录]不能以“/”开头！";
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                List<string> errList = new List<string>();

                // With a single config item saved, errList holds at most one message, so the
                // joined error text is one line followed by "<br/>".
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("DATABASE_BACKUP_FOLDER", txtBackupFolder))
                {
                    errList.Add("保存“备份目录”失败！");
                }

                if (errList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (errList.Count > 0)
                {
                    // Flag "2" means a partial failure, and the method then returns false.
                    saveStatus = "2";

                    foreach (string err in errList)
                    {
                        errorInfo += err + "<br/>";
                    }
                }

                //重新加载系统企业配置
                this.ReloadSystemConfig();

                // The config is reloaded above even when the update failed, so only this return
                // value and errorInfo report the failure.
                return errList.Count == 0;
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;

                return false;
            }
        }
    }
}
