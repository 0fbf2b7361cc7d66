/*
 * Shows and saves the text of sixteen notification message templates, one text box per template
 * key. On the first GET, all templates are read once from SMSTemplate and each box is filled by
 * looking up its key in that table. A request with act=save posts the boxes back. Save writes
 * every template separately and collects a message for each one that fails. Page_Load turns the
 * outcome into ResponseOk or ResponseError. Each key is the box name without its txt_ prefix, and
 * the same key string is used for loading, posting and saving.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Business.Notification;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// The class declares its controls as fields itself, one TextBox per template key, named the
    /// same as the form fields that Save reads back.
    /// </summary>
    public class system_biztransaction_notify_template_edit : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txt_MEMBER_CHANGECARD_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_MEMBER_FREEZE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_MEMBER_UNFREEZE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_WALLETCHARGE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_WALLETWITHDRAW_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_CONSUMECHARGE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_DONATE_CHARGEITEM_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_DONATE_GIFT_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_DONATE_POINT_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_DONATE_VOUCHER_NOTIFICATION_MSG;
        protected PRINENOR.Controls.TextBox txt_GIFTEXCHANGE_NOTIFICATION_MSG;

        /// <summary>
        /// Handles two kinds of request. An ajax call marked by act is answered and returns early;
        /// a normal view fills the boxes, and only on the first GET.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            #region 处理AJAX请求

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // The action is lower-cased, so SAVE and save are treated alike.
                act = act.ToLower();
                bool isSuccess = false;
                string result = null;
                string errorInfo = null;
                switch (act)
                {
                    // save is the only recognised action; any other act leaves isSuccess false.
                    case "save":
                        isSuccess = Save(out result, out errorInfo);
                        break;
                    default:
                        break;
                }
                // Save returns true only with status 1. A partial failure returns false with
                // status 2 and the joined messages, so it is reported through the else branch
                // below.
                if (isSuccess)
                {
                    if (result == "0")
                    {
                        ResponseError("保存失败！");
                        return;
                    }
                    else if (result == "1")
                    {
                        ResponseOk();
                        return;
                    }
                    else if (result == "2")
                    {
                        ResponseError("部分模板保存失败：<br/>" + errorInfo);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    // errorInfo holds whatever Save stored there: the failed template messages
                    // joined by <br/>, or an exception message.
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion

            if (!Page.IsPostBack)
            {
                // The whole template table is loaded once and every box is filled from it, so one
                // query serves all sixteen fields.
                DataTable dtbTempalteData = SMSTemplate.GetAllTemplateDataList();
                txt_MEMBER_CHANGECARD_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
                txt_MEMBER_FREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "MEMBER_FREEZE_NOTIFICATION_MSG");
                txt_MEMBER_UNFREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "MEMBER_UNFREEZE_NOTIFICATION_MSG");
                txt_WALLETCHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "WALLETCHARGE_NOTIFICATION_MSG");
                txt_WALLETWITHDRAW_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "WALLETWITHDRAW_NOTIFICATION_MSG");
                txt_CONSUMECHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "CONSUMECHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                txt_DONATE_CHARGEITEM_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                txt_DONATE_GIFT_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "DONATE_GIFT_NOTIFICATION_MSG");
                txt_DONATE_POINT_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "DONATE_POINT_NOTIFICATION_MSG");
                txt_DONATE_VOUCHER_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "DONATE_VOUCHER_NOTIFICATION_MSG");
                txt_GIFTEXCHANGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbTempalteData, "GIFTEXCHANGE_NOTIFICATION_MSG");
            }
        }

        private string GetTemplateContent(DataTable dtbData, string key)
        {
            // DataTable.Select filters on Template_Key. When no row has the key, the [0] index
            // throws, so every key listed in Page_Load must exist in the table. The key is placed
            // inside single quotes in the filter expression.
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_value"].ToString();
        }

        /// <summary>
        /// 执行保存操作
        /// </summary>
        /// <param name="saveStatus">0 保存失败 1 保存成功 2 部分设置项保存失败</param>
        /// <param name="errorInfo">异常信息</param>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // Status starts at 0 and stays there on any exception, so an early return reports a
            // plain failure.
            saveStatus = "0";
            errorInfo = string.Empty;

            // These locals have the same names as the TextBox fields and hide them inside Save.
            // They hold the posted strings, not the controls.
            string txt_MEMBER_CHANGECARD_NOTIFICATION_MSG = ""
                , txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = ""
                , txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = ""
                , txt_MEMBER_FREEZE_NOTIFICATION_MSG = ""
                , txt_MEMBER_UNFREEZE_NOTIFICATION_MSG = ""
                , txt_WALLETCHARGE_NOTIFICATION_MSG = ""
                , txt_WALLETWITHDRAW_NOTIFICATION_MSG = ""
                , txt_CONSUMECHARGE_NOTIFICATION_MSG = ""
                , txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = ""
                , txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = ""
                , txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = ""
                , txt_DONATE_CHARGEITEM_NOTIFICATION_MSG = ""
                , txt_DONATE_GIFT_NOTIFICATION_MSG = ""
                , txt_DONATE_POINT_NOTIFICATION_MSG = ""
                , txt_DONATE_VOUCHER_NOTIFICATION_MSG = ""
                , txt_GIFTEXCHANGE_NOTIFICATION_MSG = "";

            // Reading the posted fields comes before any saving, so a failure here returns before
            // any template is written.
            try
            {
                // Request.Form returns null for a field that was not posted, and that null is
                // passed on to UpdateTemplate.
                txt_MEMBER_CHANGECARD_NOTIFICATION_MSG = Request.Form["txt_MEMBER_CHANGECARD_NOTIFICATION_MSG"];
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = Request.Form["txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG"];
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = Request.Form["txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG"];
                txt_MEMBER_FREEZE_NOTIFICATION_MSG = Request.Form["txt_MEMBER_FREEZE_NOTIFICATION_MSG"];
                txt_MEMBER_UNFREEZE_NOTIFICATION_MSG = Request.Form["txt_MEMBER_UNFREEZE_NOTIFICATION_MSG"];

                txt_WALLETCHARGE_NOTIFICATION_MSG = Request.Form["txt_WALLETCHARGE_NOTIFICATION_MSG"];
                txt_WALLETWITHDRAW_NOTIFICATION_MSG = Request.Form["txt_WALLETWITHDRAW_NOTIFICATION_MSG"];

                txt_CONSUMECHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUMECHARGE_NOTIFICATION_MSG"];
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG"];
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG"];
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = Request.Form["txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG"];

                txt_DONATE_CHARGEITEM_NOTIFICATION_MSG = Request.Form["txt_DONATE_CHARGEITEM_NOTIFICATION_MSG"];
                txt_DONATE_GIFT_NOTIFICATION_MSG = Request.Form["txt_DONATE_GIFT_NOTIFICATION_MSG"];
                txt_DONATE_POINT_NOTIFICATION_MSG = Request.Form["txt_DONATE_POINT_NOTIFICATION_MSG"];
                txt_DONATE_VOUCHER_NOTIFICATION_MSG = Request.Form["txt_DONATE_VOUCHER_NOTIFICATION_MSG"];

                txt_GIFTEXCHANGE_NOTIFICATION_MSG = Request.Form["txt_GIFTEXCHANGE_NOTIFICATION_MSG"];
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Every template is saved on its own. A failed update adds its message and the
                // remaining updates still run, so one failing template does not block the others.
                List<string> resultList = new List<string>();

                if (!SMSTemplate.UpdateTemplate("MEMBER_CHANGECARD_NOTIFICATION_MSG", txt_MEMBER_CHANGECARD_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员补卡通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员级别变通通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG", txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员升级通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_FREEZE_NOTIFICATION_MSG", txt_MEMBER_FREEZE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员卡挂失通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("MEMBER_UNFREEZE_NOTIFICATION_MSG", txt_MEMBER_UNFREEZE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员卡取消挂失通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("WALLETCHARGE_NOTIFICATION_MSG", txt_WALLETCHARGE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员充值通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("WALLETWITHDRAW_NOTIFICATION_MSG", txt_WALLETWITHDRAW_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“会员提现通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUMECHARGE_NOTIFICATION_MSG", txt_CONSUMECHARGE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“普通消费通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“计次卡划次消费通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“普通划次消费通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“快速消费/收银通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_CHARGEITEM_NOTIFICATION_MSG", txt_DONATE_CHARGEITEM_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“赠送商品/服务项目通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_GIFT_NOTIFICATION_MSG", txt_DONATE_GIFT_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“赠送礼品通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_POINT_NOTIFICATION_MSG", txt_DONATE_POINT_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“赠送积分通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("DONATE_VOUCHER_NOTIFICATION_MSG", txt_DONATE_VOUCHER_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“赠送代金券通知短信”失败！");
                }
                if (!SMSTemplate.UpdateTemplate("GIFTEXCHANGE_NOTIFICATION_MSG", txt_GIFTEXCHANGE_NOTIFICATION_MSG))
                {
                    resultList.Add("保存“礼品兑换通知短信”失败！");
                }

                // For example, two failures give status 2 and an errorInfo made of both messages,
                // each followed by <br/>.
                if (resultList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (resultList.Count > 0)
                {
                    saveStatus = "2";
                    foreach (string item in resultList)
                    {
                        errorInfo += item + "<br/>";
                    }
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception from any UpdateTemplate call skips the remaining saves. Templates
                // already written stay saved, and the status stays 0.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
