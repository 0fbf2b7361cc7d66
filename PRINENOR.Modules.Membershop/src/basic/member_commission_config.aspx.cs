/*
 * Loads and saves the member referral commission settings. These are two switches kept as business
 * config items, plus a percentage for each of levels 1 to 3 kept through MemberCommissionSetting.
 * A request with act in the query string is handled as a data call: Save reads the posted form
 * fields and writes each setting, and Page_Load turns its status into ResponseOk or ResponseError
 * without rendering the page. Otherwise the first GET fills the drop-downs and text boxes from the
 * stored values, showing rates as percentages. Save also drops the SYSTEM_BIZCONFIG cache entry
 * after writing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class member_commission_config : BasePage_Edit
    {

        #region 窗体事件处理

        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Any non-empty act switches the request into the save-and-respond path; lowercasing
            // it lets SAVE and save both match.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                //要返回结果，禁止一切与页面相关的东西
                bool successFlag = false;
                string saveStatus = null;
                string errorInfo = null;
                // Only save is handled. Any other act leaves successFlag false and errorInfo
                // empty, so the else branch reports it as an unknown parameter value.
                switch (act)
                {
                    case "save": //保存
                        successFlag = Save(out saveStatus, out errorInfo);
                        break;
                }
                // successFlag true means Save ran to the end, and saveStatus then picks the reply:
                // 1 means every item was written, 2 means some writes failed and errorInfo lists
                // them.
                if (successFlag)
                {
                    if (saveStatus == "0")
                    {
                        ResponseError("保存失败！");
                        return;
                    }
                    else if (saveStatus == "1")
                    {
                        ResponseOk();
                        return;
                    }
                    else if (saveStatus == "2")
                    {
                        ResponseError("部分设置项保存失败：<br/>" + errorInfo);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Returning here keeps a data call from going on to fill the page controls,
                // whichever branch ran above.
                return;
            }

            // Controls are filled only on the first request, so values posted back are not
            // overwritten.
            if (!Page.IsPostBack)
            {
                DataTable dtbConfigData = SystemConfig.BizConfig.GetConfigItemDataList();

                //会员注册提成设置
                try
                {
                    this.ddlMemberCommissionEnabled.ClearSelection();
                    // If the key has no row, or its value matches no list item, the exception is
                    // swallowed and the list keeps the item it shows by default.
                    this.ddlMemberCommissionEnabled.SelectedValue = this.GetConfigValue(dtbConfigData, "MEMBER_COMMISSION_ENABLED");
                }
                catch { }

                try
                {
                    this.ddlMemberCommissionMaxLevel.ClearSelection();
                    this.ddlMemberCommissionMaxLevel.SelectedValue = this.GetConfigValue(dtbConfigData, "MEMBER_COMMISSION_MAXLEVEL");
                }
                catch { }

                //级别提成
                DataTable dtbSetting = new PRINENOR.Modules.Membershop.Core.Business.MemberCommissionSetting().GetDataList("", "Level ASC");
                if (dtbSetting != null && dtbSetting.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtbSetting.Rows)
                    {
                        // Rates are stored as fractions and shown as percentages: a stored
                        // Percentage of 0.05 becomes 0.05 * 100 = 5.00 in the text box. Only
                        // levels 1 to 3 have a box, so rows for any other level are skipped.
                        int level = System.Convert.ToInt32(dr["Level"]);
                        decimal rate = System.Convert.ToDecimal(dr["Percentage"]);//比率

                        if (level == 1)
                        {
                            this.txtLevel1Percentage.Text = (rate * 100).ToString();
                        }
                        else if (level == 2)
                        {
                            this.txtLevel2Percentage.Text = (rate * 100).ToString();
                        }
                        else if (level == 3)
                        {
                            this.txtLevel3Percentage.Text = (rate * 100).ToString();
                        }
                    }
                }
            }
        }

        #endregion 窗体事件处理

        #region 私有方法

        /// <summary>
        /// 根据配置键值获取关联的配置值
        /// </summary>
        /// <param name="dtbConfigData"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetConfigValue(DataTable dtbConfigData, string key)
        {
            // Takes the first row whose ConfigKey equals key and returns its ConfigValue as text.
            // When no row matches, indexing [0] throws, and the callers in Page_Load catch that.
            return dtbConfigData.Select("ConfigKey='" + key + "'")[0]["ConfigValue"].ToString();
        }

        #endregion 私有方法

        #region 数据接收与方法执行

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="saveStatus">0 执行失败,1 执行成功，2:部分设置项保存成功</param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // Starts as failed; saveStatus changes only after every write below has been
            // attempted.
            saveStatus = "0";
            errorInfo = string.Empty;
            string memberCommissionEnabled = "";
            string memberCommissionMaxLevel = "";
            string level1Percentage = "";
            string level2Percentage = "";
            string level3Percentage = "";

            //接收数据
            try
            {
                // Values come straight from Request.Form under the controls' ids; a field that was
                // not posted reads as null.
                memberCommissionEnabled = Request.Form["ddlMemberCommissionEnabled"];
                memberCommissionMaxLevel = Request.Form["ddlMemberCommissionMaxLevel"];
                level1Percentage = Request.Form["txtLevel1Percentage"];
                level2Percentage = Request.Form["txtLevel2Percentage"];
                level3Percentage = Request.Form["txtLevel3Percentage"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行添加或修改
            try
            {
                #region 

                var memberCommissionSettingBiz = new PRINENOR.Modules.Membershop.Core.Business.MemberCommissionSetting();
                MemberCommissionSettingInfo entity = null;
                // Each write below is attempted even if an earlier one failed. The failure
                // messages are gathered here so one bad item does not stop the rest.
                var errorList = new List<string>();

                //1.是否启用注册推荐会员制度
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_COMMISSION_ENABLED", memberCommissionEnabled))
                {
                    errorList.Add("保存“是否启用会员推荐提成制度”失败！");
                }

                //2.最多奖励级别
                if (!SystemConfig.BizConfig.UpdateConfigItemToDB("MEMBER_COMMISSION_MAXLEVEL", memberCommissionMaxLevel))
                {
                    errorList.Add("保存“最多奖励级别”失败！");
                }

                //3.1级奖励比率
                entity = new MemberCommissionSettingInfo();
                entity.Level = 1;
                // The form value is a percentage and is stored as a fraction: 5 becomes 5 / 100 =
                // 0.05. A null field converts to 0. Empty or non-numeric text throws and jumps to
                // the catch below, and by then the two config items above are already written.
                entity.Percentage = System.Convert.ToDecimal(level1Percentage) / 100;
                if (!memberCommissionSettingBiz.Update(entity, out errorInfo))
                {
                    errorList.Add("保存“第1级奖励”失败！");
                }

                //4.2级奖励比率
                entity = new MemberCommissionSettingInfo();
                entity.Level = 2;
                entity.Percentage = System.Convert.ToDecimal(level2Percentage) / 100;
                if (!memberCommissionSettingBiz.Update(entity, out errorInfo))
                {
                    errorList.Add("保存“第2级奖励”失败！");
                }

                //5.3级奖励比率
                entity = new MemberCommissionSettingInfo();
                entity.Level = 3;
                entity.Percentage = System.Convert.ToDecimal(level3Percentage) / 100;
                if (!memberCommissionSettingBiz.Update(entity, out errorInfo))
                {
                    errorList.Add("保存“第3级奖励”失败！");
                }

                //6.保存是否执行成功
                if (errorList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (errorList.Count > 0)
                {
                    // Status 2: each collected message is appended to errorInfo followed by <br/>,
                    // so they show as separate lines in the HTML error reply.
                    saveStatus = "2";

                    foreach (string err in errorList)
                    {
                        errorInfo += err + "<br/>";
                    }
                }


                #endregion 执行添加

                #region 清除系统缓存

                //清除系统配置缓存项
                if (Cache["SYSTEM_BIZCONFIG"] != null)
                {
                    // Removing the cached SYSTEM_BIZCONFIG entry after the writes leaves nothing
                    // from before this save cached under that key.
                    Cache.Remove("SYSTEM_BIZCONFIG");
                }

                #endregion

                // true means the save ran to the end even if some items failed; saveStatus tells
                // which case it was.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception during the writes, including a bad percentage, is reported with
                // false, and Page_Load shows the message through ResponseError.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion 数据接收与方法执行
    }
}
