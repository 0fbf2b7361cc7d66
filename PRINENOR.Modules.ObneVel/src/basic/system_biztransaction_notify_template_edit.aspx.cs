/*
 * Edits the SMS notification templates for fifteen business events on a single form. On first load
 * it reads every template into one DataTable and fills one text box per template key through
 * GetTemplateContent. With act=save, Page_Load runs Save. Save refuses on soft levels 1 to 3;
 * otherwise it reads each posted text box and writes it with SMSTemplate.UpdateTemplate,
 * collecting a message for each key that fails instead of stopping. Save reports on two channels:
 * its return value says whether the run got through all keys without an exception, and saveStatus
 * says whether every write succeeded ("1") or some did not ("2"). Page_Load turns that pair into
 * the AJAX response.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;


using SystemInfo = PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.basic
{
    public partial class system_biztransaction_notify_template_edit : WebBase.BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string actValue = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actValue))
            {
                actValue = actValue.ToLower();
                bool rslt = false;
                // Starts null and is only given a value by Save.
                string saveStatus =null;
                string errorInfo = null;
                switch (actValue)
                {
                    case "save":
                        rslt = this.Save(out saveStatus,out errorInfo);
                        break;
                    // An unrecognised act leaves rslt false, so this message goes out through
                    // ResponseError below.
                    default:
                        errorInfo = "未知的参数值：act=" + actValue;
                        break;
                }

                // rslt is true only when Save has attempted every key. Whether every write
                // succeeded is decided by saveStatus.
                if (rslt)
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
                        // In the partial case, errorInfo holds one line per failed template, each
                        // already ending in <br/>.
                        base.ResponseError("部分模板保存失败：<br/>"+errorInfo);
                    }
                }
                else
                {
                    base.ResponseError(errorInfo);
                }
                // Returning keeps an AJAX request from running the form-filling code below.
                return;
            }
            
            if (!this.Page.IsPostBack)
            {
                // All templates are fetched in one call, and each box is then filled by an
                // in-memory lookup on the same table.
                DataTable dtb = Core.Business.Notification.SMSTemplate.GetAllTemplateDataList();

                // Each box is named txt_ plus its template key, and Save reads the posted value
                // back under that same name.
                this.txt_MEMBER_CHANGECARD_NOTIFICATION_MSG.Text= this.GetTemplateContent(dtb, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                this.txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                this.txt_MEMBER_FREEZE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "MEMBER_FREEZE_NOTIFICATION_MSG");
                this.txt_MEMBER_UNFREEZE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "MEMBER_UNFREEZE_NOTIFICATION_MSG");

                this.txt_WALLETCHARGE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "WALLETCHARGE_NOTIFICATION_MSG");
                this.txt_WALLETWITHDRAW_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "WALLETWITHDRAW_NOTIFICATION_MSG");

                this.txt_CONSUMECHARGE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "CONSUMECHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                this.txt_DONATE_CHARGEITEM_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                this.txt_DONATE_GIFT_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "DONATE_GIFT_NOTIFICATION_MSG");
                this.txt_DONATE_POINT_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "DONATE_POINT_NOTIFICATION_MSG");
                this.txt_DONATE_VOUCHER_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "DONATE_VOUCHER_NOTIFICATION_MSG");                
                this.txt_GIFTEXCHANGE_NOTIFICATION_MSG.Text = this.GetTemplateContent(dtb, "GIFTEXCHANGE_NOTIFICATION_MSG");
                
            }
        }

        private string GetTemplateContent(DataTable dtbData, string key)
        {
            // Select filters rows by Template_Key and takes the first match. If a key has no row,
            // indexing [0] throws, so every key used on this page must exist in the template data
            // for the first load to succeed.
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_value"].ToString();
        }

        private bool Save(out string saveStatus,out string errorInfo)
        {
            // Every early return below leaves saveStatus at "0".
            saveStatus = "0";
            errorInfo = string.Empty;
            // Soft levels "1", "2" and "3" may not save templates. The refusal text is built from
            // the level's name.
            if (SystemInfo.SoftInfo.SoftLevel == "1" || SystemInfo.SoftInfo.SoftLevel == "2" || SystemInfo.SoftInfo.SoftLevel == "3")
            {
                errorInfo = this.GetSoftFunctionLimitNoteMsg(SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            // These start empty, but Request.Form returns null for a field that was not posted, so
            // a missing box passes null to UpdateTemplate.
            string val_MEMBER_CHANGECARD_NOTIFICATION_MSG = "";
            string val_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = "";
            string val_MEMBER_FREEZE_NOTIFICATION_MSG = "";
            string val_MEMBER_UNFREEZE_NOTIFICATION_MSG = "";

            string val_WALLETCHARGE_NOTIFICATION_MSG = "";
            string val_WALLETWITHDRAW_NOTIFICATION_MSG = "";

            string val_CONSUMECHARGE_NOTIFICATION_MSG = "";
            string val_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = "";
            string val_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = "";
            string val_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = "";
            string val_DONATE_CHARGEITEM_NOTIFICATION_MSG = "";
            string val_DONATE_GIFT_NOTIFICATION_MSG = "";
            string val_DONATE_POINT_NOTIFICATION_MSG = "";
            string val_DONATE_VOUCHER_NOTIFICATION_MSG = "";
            string val_GIFTEXCHANGE_NOTIFICATION_MSG = "";

            try
            {
                val_MEMBER_CHANGECARD_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_CHANGECARD_NOTIFICATION_MSG"];
                val_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG"];
                val_MEMBER_FREEZE_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_FREEZE_NOTIFICATION_MSG"];
                val_MEMBER_UNFREEZE_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_UNFREEZE_NOTIFICATION_MSG"];

                val_WALLETCHARGE_NOTIFICATION_MSG = this.Request.Form["txt_WALLETCHARGE_NOTIFICATION_MSG"];
                val_WALLETWITHDRAW_NOTIFICATION_MSG = this.Request.Form["txt_WALLETWITHDRAW_NOTIFICATION_MSG"];

                val_CONSUMECHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUMECHARGE_NOTIFICATION_MSG"];
                val_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG"];
                val_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG"];
                val_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG"];
                val_DONATE_CHARGEITEM_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_CHARGEITEM_NOTIFICATION_MSG"];
                val_DONATE_GIFT_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_GIFT_NOTIFICATION_MSG"];
                val_DONATE_POINT_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_POINT_NOTIFICATION_MSG"];
                val_DONATE_VOUCHER_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_VOUCHER_NOTIFICATION_MSG"];
                val_GIFTEXCHANGE_NOTIFICATION_MSG = this.Request.Form["txt_GIFTEXCHANGE_NOTIFICATION_MSG"];

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                List<string> errList = new List<string>();

                // Each key is written in its own call. A false return adds that template's message
                // and the remaining keys are still written.
                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("MEMBER_CHANGECARD_NOTIFICATION_MSG", val_MEMBER_CHANGECARD_NOTIFICATION_MSG))
                {
                    errList.Add("保存“会员补卡通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", val_MEMBER_CHANGELEVEL_NOTIFICATION_MSG))
                {
                    errList.Add("保存“会员级别变通通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("MEMBER_FREEZE_NOTIFICATION_MSG", val_MEMBER_FREEZE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“会员卡挂失通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("MEMBER_UNFREEZE_NOTIFICATION_MSG", val_MEMBER_UNFREEZE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“会员卡取消挂失通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("WALLETCHARGE_NOTIFICATION_MSG", val_WALLETCHARGE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“会员充值通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("WALLETWITHDRAW_NOTIFICATION_MSG", val_WALLETWITHDRAW_NOTIFICATION_MSG))
                {
                    errList.Add("保存“会员提现通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("CONSUMECHARGE_NOTIFICATION_MSG", val_CONSUMECHARGE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“普通消费通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", val_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“计次卡划次消费通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", val_CONSUME_POINT_CHARGE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“普通划次消费通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", val_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“快速消费/收银通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("DONATE_CHARGEITEM_NOTIFICATION_MSG", val_DONATE_CHARGEITEM_NOTIFICATION_MSG))
                {
                    errList.Add("保存“赠送商品/服务项目通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("DONATE_GIFT_NOTIFICATION_MSG", val_DONATE_GIFT_NOTIFICATION_MSG))
                {
                    errList.Add("保存“赠送礼品通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("DONATE_POINT_NOTIFICATION_MSG", val_DONATE_POINT_NOTIFICATION_MSG))
                {
                    errList.Add("保存“赠送积分通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("DONATE_VOUCHER_NOTIFICATION_MSG", val_DONATE_VOUCHER_NOTIFICATION_MSG))
                {
                    errList.Add("保存“赠送代金券通知短信”失败！");
                }

                if (!Core.Business.Notification.SMSTemplate.UpdateTemplate("GIFTEXCHANGE_NOTIFICATION_MSG", val_GIFTEXCHANGE_NOTIFICATION_MSG))
                {
                    errList.Add("保存“礼品兑换通知短信”失败！");
                }


                // For example, if 2 of the 15 writes fail, saveStatus becomes "2" and errorInfo
                // holds those two messages joined by <br/>.
                if (errList.Count == 0)
                {
                    saveStatus = "1";
                }
                else if (errList.Count>0)
                {
                    saveStatus = "2";
                    foreach (string str in errList)
                    {
                        errorInfo += (str + "<br/>");
                    }
                }

                // True is returned even when some writes failed; saveStatus tells the two cases
                // apart.
                return true;
            }
            catch (Exception ex)
            {
                // An exception stops the remaining keys, and any failures already collected in
                // errList are dropped in favour of the exception message.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
