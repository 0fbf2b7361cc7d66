/*
 * Serves a settings page for an SMS provider account and its per-event message templates, and also
 * acts as a save endpoint. A request that carries an act query value is handled entirely in
 * Page_Load, which calls Save and answers through ResponseOk or ResponseError. Otherwise the first
 * GET fills the text boxes from Setting.GetEntity and from one template table, looked up by key
 * through GetTemplateContent and GetTemplateID. Save reads the raw posted form, checks the
 * required account fields, writes the settings with Setting.Update, then updates each of the 18
 * templates on its own and collects the failures. The settingInfo field is shared: Page_Load fills
 * it from storage and Save replaces it with the posted values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business;
using System.Data;
using SMSTemplate = PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business.SMSTemplate;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms
{
    public partial class config : BasePage
    {
        #region   私有变量

        /// <summary>
        /// Replaced on the first GET by the entity found for the interfaceID query value; until
        /// then it holds a freshly constructed SMSInterfaceInfo.
        /// </summary>
        public SMSInterfaceInfo interfaceInfo = new SMSInterfaceInfo();

        /// <summary>
        /// One business object serves both directions: GetEntity when the form is filled, and
        /// Update when Save writes the posted values.
        /// </summary>
        Setting setting = new Setting();
        /// <summary>
        /// Written in two places: Page_Load assigns the stored settings to it, and Save assigns a
        /// new instance built from the posted form, so its contents depend on which path ran in
        /// this request.
        /// </summary>
        public SettingInfo settingInfo = new SettingInfo();

        /// <summary>
        /// Used for the single GetDataList read that fills all template boxes, and for every
        /// per-key UpdateTemplate call in Save.
        /// </summary>
        SMSTemplate template = new SMSTemplate();

        //商家接口设计时定义
        public string interfaceName;

        #endregion

        /// <summary>
        /// An "act" query value turns the request into an action call that writes an OK or error
        /// response and returns before the form is bound. Only "save" is recognised; any other
        /// value reports "unknown parameter".
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing or empty act value gives null or an empty string here, and the request
            // falls through to normal page rendering.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lower-casing makes the match case-insensitive, so "SAVE" and "Save" both reach
                // the save branch.
                act = act.ToLower();
                // These defaults mean any act value without a case in the switch leaves isOk false
                // and is sent to the error branch.
                bool isOk = false;
                string saveStatus = null;
                string errorInfo = null;
                switch (act)
                {
                    case "save":
                        // Save's own boolean result is the only thing that decides the response;
                        // saveStatus is filled but not read in this method.
                        isOk = Save(out saveStatus, out errorInfo);
                        break;
                }

                if (isOk)
                {
                    // Reached only when Save returned true, which in turn happens only when the
                    // settings and all 18 templates were saved.
                    this.ResponseOk();
                }
                else
                {
                    // Save fills errorInfo itself on failure, so the generic message is only set
                    // for unknown actions.
                    if (act != "save")
                    {
                        // The act value is appended as it was lower-cased, so a request with
                        // act=Delete reports the message ending in "act=delete".
                        errorInfo = "未知的参数值：act=" + act ;
                    }
                    // For a failed save, errorInfo can come from several places: a "01|"-prefixed
                    // validation message, an exception message, the error text from
                    // Setting.Update, or the joined template failures.
                    this.ResponseError(errorInfo);
                }
                // Action requests stop here, so they never read storage or bind the controls
                // below.
                return;
            }

            
            // Controls are filled from storage only on the first GET, so postbacks keep what the
            // user typed.
            if (!Page.IsPostBack)
            {
                // Read straight from the query string; if the parameter is absent this passes null
                // to GetEntity.
                string interfaceID = this.Request.QueryString["interfaceID"];
                this.interfaceInfo = new SMSInterface().GetEntity(interfaceID);
                // Loads the stored settings once and copies the six scalar values into their
                // controls below.
                this.settingInfo = setting.GetEntity();
                this.txtMainAccountSID.Text = settingInfo.MainAccount_SID;
                this.txtMainAccountToken.Text = settingInfo.MainAccount_Token;
                this.txtSMSPostURL.Text = settingInfo.SMS_Post_URL;
                this.txtBalanceQueryURL.Text = settingInfo.Balance_Query_URL;
                // Signature_Position is bound to the radio list instead of a text box, so it needs
                // the guarded assignment that follows.
                this.txtSignature.Text = settingInfo.Signature;
                // Setting SelectedValue to a value not in the list throws, for example when
                // Signature_Position is empty or unknown; the exception is ignored and the list is
                // left with nothing selected.
                try
                {
                    this.rblSignaturePosition.ClearSelection();
                    // The value must equal one of the list item values exactly; the stored string
                    // is not trimmed or case-adjusted first.
                    this.rblSignaturePosition.SelectedValue = settingInfo.Signature_Position;
                }
                catch { }

                // Each key below must exist in this table: GetTemplateContent and GetTemplateID
                // index row [0] and throw if a key has no row.
                DataTable dtTemplateConfig = template.GetDataList("", "");
                // Each content box is paired with the key whose row holds its text; a new template
                // means a new box, a new key here, a new ID line below and a new UpdateTemplate
                // call in Save.
                this.txt_MEMBER_CHANGECARD_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                this.txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                this.txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
                this.txt_MEMBER_FREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "MEMBER_FREEZE_NOTIFICATION_MSG");
                this.txt_MEMBER_UNFREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "MEMBER_UNFREEZE_NOTIFICATION_MSG");
                this.txt_WALLETCHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "WALLETCHARGE_NOTIFICATION_MSG");
                this.txt_WALLETWITHDRAW_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "WALLETWITHDRAW_NOTIFICATION_MSG");
                this.txt_CONSUMECHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "CONSUMECHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                this.txt_DONATE_CHARGEITEM_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                this.txt_DONATE_GIFT_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "DONATE_GIFT_NOTIFICATION_MSG");
                this.txt_DONATE_POINT_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "DONATE_POINT_NOTIFICATION_MSG");
                this.txt_DONATE_VOUCHER_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "DONATE_VOUCHER_NOTIFICATION_MSG");
                this.txt_GIFTEXCHANGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "GIFTEXCHANGE_NOTIFICATION_MSG");
                this.txt_SERVICEEXPIRE_NOTIFICATION_MSG.Text = GetTemplateContent(dtTemplateConfig, "SERVICEEXPIRE_NOTIFICATION_MSG");
                this.txt_MEMBER_REG_VERIFICATIONCODE_MSG.Text = GetTemplateContent(dtTemplateConfig, "MEMBER_REG_VERIFICATIONCODE_MSG");

                #region   模板ID

                // The ID boxes use the same _MSG keys as the content boxes, taking the Template_ID
                // column from the same row, so content and ID of one template always come from one
                // record.
                this.txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID.Text = GetTemplateID (dtTemplateConfig, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                this.txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                this.txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
                this.txt_MEMBER_FREEZE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "MEMBER_FREEZE_NOTIFICATION_MSG");
                this.txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "MEMBER_UNFREEZE_NOTIFICATION_MSG");
                this.txt_WALLETCHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "WALLETCHARGE_NOTIFICATION_MSG");
                this.txt_WALLETWITHDRAW_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "WALLETWITHDRAW_NOTIFICATION_MSG");
                this.txt_CONSUMECHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "CONSUMECHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                this.txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                this.txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                this.txt_DONATE_GIFT_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "DONATE_GIFT_NOTIFICATION_MSG");
                this.txt_DONATE_POINT_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "DONATE_POINT_NOTIFICATION_MSG");
                this.txt_DONATE_VOUCHER_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "DONATE_VOUCHER_NOTIFICATION_MSG");
                this.txt_GIFTEXCHANGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "GIFTEXCHANGE_NOTIFICATION_MSG");
                this.txt_SERVICEEXPIRE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtTemplateConfig, "SERVICEEXPIRE_NOTIFICATION_MSG");
                this.txt_MEMBER_REG_VERIFICATIONCODE_TemplateID.Text = GetTemplateID (dtTemplateConfig, "MEMBER_REG_VERIFICATIONCODE_MSG");

                #endregion
            }
        }

        #region   私有方法

        //获取短信模板内容
        private string GetTemplateContent(DataTable dtbData, string key)
        {
            // The key is wrapped in single quotes inside a DataTable filter expression, for
            // example "Template_Key='WALLETCHARGE_NOTIFICATION_MSG'"; if several rows match, the
            // first is used, and a DBNull cell converts to an empty string.
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_value"].ToString();
        }

        //获取短信模板模板ID
        private string GetTemplateID(DataTable dtbData, string key)
        {
            // Same filter as GetTemplateContent, so the same missing-row and duplicate-row
            // behaviour applies, but it returns the Template_ID column of the matched row.
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_ID"].ToString();
        }

        /// <summary>
        /// Reads raw posted form fields by control name rather than the server controls, so the
        /// form field names must match the designer IDs. saveStatus is "1" when everything saved and "2"
        /// when settings saved but some templates failed; on validation or exception it stays "0".
        /// Returns true only when everything saved.
        /// </summary>
        private bool Save(out string saveStatus, out string errorInfo)
        {
            // "0" stays the status for every early return: failed validation, an exception, or a
            // failed settings update.
            saveStatus = "0";
            // Starts empty so the template-failure branch can append messages to it one by one.
            errorInfo = string.Empty;

            #region    接收变量

            // A new instance is built from the posted values; any SettingInfo property not
            // assigned below keeps whatever the constructor gives it.
            settingInfo = new SettingInfo();
            // These initial empty strings are replaced by the Request.Form values, which are null
            // for any field the post does not contain.
            string txt_MEMBER_CHANGECARD_NOTIFICATION_MSG = "";
            string txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = "";
            string txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = "";
            string txt_MEMBER_FREEZE_NOTIFICATION_MSG = "";
            string txt_MEMBER_UNFREEZE_NOTIFICATION_MSG = "";
            string txt_WALLETCHARGE_NOTIFICATION_MSG = "";
            string txt_WALLETWITHDRAW_NOTIFICATION_MSG = "";
            string txt_CONSUMECHARGE_NOTIFICATION_MSG = "";
            string txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = "";
            string txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = "";
            string txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = "";
            string txt_DONATE_CHARGEITEM_NOTIFICATION_MSG = "";
            string txt_DONATE_GIFT_NOTIFICATION_MSG = "";
            string txt_DONATE_POINT_NOTIFICATION_MSG = "";
            string txt_DONATE_VOUCHER_NOTIFICATION_MSG = "";
            string txt_GIFTEXCHANGE_NOTIFICATION_MSG = "";
            string txt_SERVICEEXPIRE_NOTIFICATION_MSG = "";
            string txt_MEMBER_REG_VERIFICATIONCODE_MSG = "";

            string txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID = "";
            string txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID = "";
            string txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID = "";
            string txt_MEMBER_FREEZE_NOTIFICATION_TemplateID = "";
            string txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID = "";
            string txt_WALLETCHARGE_NOTIFICATION_TemplateID = "";
            string txt_WALLETWITHDRAW_NOTIFICATION_TemplateID = "";
            string txt_CONSUMECHARGE_NOTIFICATION_TemplateID = "";
            string txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID = "";
            string txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID = "";
            string txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID = "";
            string txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID = "";
            string txt_DONATE_GIFT_NOTIFICATION_TemplateID = "";
            string txt_DONATE_POINT_NOTIFICATION_TemplateID = "";
            string txt_DONATE_VOUCHER_NOTIFICATION_TemplateID = "";
            string txt_GIFTEXCHANGE_NOTIFICATION_TemplateID = "";
            string txt_SERVICEEXPIRE_NOTIFICATION_TemplateID = "";
            string txt_MEMBER_REG_VERIFICATIONCODE_TemplateID = "";

            // Balance_Query_URL is not validated, so it may be saved empty; template contents and
            // IDs are not validated either and may be null when a field is missing from the post.
            try
            {
                // Request.Form is keyed by the posted field name, so renaming a control or placing
                // it inside a naming container changes the key and makes this return null.
                settingInfo.MainAccount_SID = this.Request.Form["txtMainAccountSID"];
                settingInfo.MainAccount_Token = this.Request.Form["txtMainAccountToken"];
                settingInfo.SMS_Post_URL = this.Request.Form["txtSMSPostURL"];
                settingInfo.Balance_Query_URL = this.Request.Form["txtBalanceQueryURL"];
                settingInfo.Signature = this.Request.Form["txtSignature"];
                // A radio list with no item chosen posts nothing under its name, so this becomes
                // null and fails the position check below.
                settingInfo.Signature_Position = this.Request.Form["rblSignaturePosition"];

                #region   短信内容

                txt_MEMBER_CHANGECARD_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_CHANGECARD_NOTIFICATION_MSG"];
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG"];
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG"];
                txt_MEMBER_FREEZE_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_FREEZE_NOTIFICATION_MSG"];
                txt_MEMBER_UNFREEZE_NOTIFICATION_MSG = this.Request.Form["txt_MEMBER_UNFREEZE_NOTIFICATION_MSG"];
                txt_WALLETCHARGE_NOTIFICATION_MSG = this.Request.Form["txt_WALLETCHARGE_NOTIFICATION_MSG"];
                txt_WALLETWITHDRAW_NOTIFICATION_MSG = this.Request.Form["txt_WALLETWITHDRAW_NOTIFICATION_MSG"];
                txt_CONSUMECHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUMECHARGE_NOTIFICATION_MSG"];
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG"];
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG"];
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = this.Request.Form["txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG"];
                txt_DONATE_CHARGEITEM_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_CHARGEITEM_NOTIFICATION_MSG"];
                txt_DONATE_GIFT_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_GIFT_NOTIFICATION_MSG"];
                txt_DONATE_POINT_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_POINT_NOTIFICATION_MSG"];
                txt_DONATE_VOUCHER_NOTIFICATION_MSG = this.Request.Form["txt_DONATE_VOUCHER_NOTIFICATION_MSG"];
                txt_GIFTEXCHANGE_NOTIFICATION_MSG = this.Request.Form["txt_GIFTEXCHANGE_NOTIFICATION_MSG"];
                txt_SERVICEEXPIRE_NOTIFICATION_MSG = this.Request.Form["txt_SERVICEEXPIRE_NOTIFICATION_MSG"];
                txt_MEMBER_REG_VERIFICATIONCODE_MSG = this.Request.Form["txt_MEMBER_REG_VERIFICATIONCODE_MSG"];

                #endregion

                #region   模板ID

                txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID = this.Request.Form["txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID"];
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID = this.Request.Form["txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID"];
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID = this.Request.Form["txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID"];
                txt_MEMBER_FREEZE_NOTIFICATION_TemplateID = this.Request.Form["txt_MEMBER_FREEZE_NOTIFICATION_TemplateID"];
                txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID = this.Request.Form["txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID"];
                txt_WALLETCHARGE_NOTIFICATION_TemplateID = this.Request.Form["txt_WALLETCHARGE_NOTIFICATION_TemplateID"];
                txt_WALLETWITHDRAW_NOTIFICATION_TemplateID = this.Request.Form["txt_WALLETWITHDRAW_NOTIFICATION_TemplateID"];
                txt_CONSUMECHARGE_NOTIFICATION_TemplateID = this.Request.Form["txt_CONSUMECHARGE_NOTIFICATION_TemplateID"];
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID = this.Request.Form["txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID"];
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID = this.Request.Form["txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID"];
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID = this.Request.Form["txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID"];
                txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID = this.Request.Form["txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID"];
                txt_DONATE_GIFT_NOTIFICATION_TemplateID = this.Request.Form["txt_DONATE_GIFT_NOTIFICATION_TemplateID"];
                txt_DONATE_POINT_NOTIFICATION_TemplateID = this.Request.Form["txt_DONATE_POINT_NOTIFICATION_TemplateID"];
                txt_DONATE_VOUCHER_NOTIFICATION_TemplateID = this.Request.Form["txt_DONATE_VOUCHER_NOTIFICATION_TemplateID"];
                txt_GIFTEXCHANGE_NOTIFICATION_TemplateID = this.Request.Form["txt_GIFTEXCHANGE_NOTIFICATION_TemplateID"];
                txt_SERVICEEXPIRE_NOTIFICATION_TemplateID = this.Request.Form["txt_SERVICEEXPIRE_NOTIFICATION_TemplateID"];
                txt_MEMBER_REG_VERIFICATIONCODE_TemplateID = this.Request.Form["txt_MEMBER_REG_VERIFICATIONCODE_TemplateID"];

                #endregion

                // The checks run in a fixed order and stop at the first failure, so the user sees
                // only one message at a time: account, then token, then post URL, then signature,
                // then position.
                if (string.IsNullOrEmpty(settingInfo.MainAccount_SID))
                {
                    // Messages carry a "01|" prefix, which the page's client side presumably
                    // splits on; keep the prefix format when adding checks.
                    errorInfo = "01|账号不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(settingInfo.MainAccount_Token))
                {
                    errorInfo = "01|密码不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(settingInfo.SMS_Post_URL))
                {
                    errorInfo = "01|短信提交地址不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(settingInfo.Signature))
                {
                    errorInfo = "01|短信签名不能为空！";
                    return false;
                }
                if (string.IsNullOrEmpty(settingInfo.Signature_Position))
                {
                    errorInfo = "01|请选择短信签名位置！";
                    return false;
                }
            }
            catch (Exception e)
            {
                // Unlike the validation messages this one has no "01|" prefix; it catches failures
                // while reading the form, such as an exception thrown when the request is read.
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            #endregion
    
            try
            {
                #region   做该方法所需的逻辑处理

                // Collects one message per failed template so that one failure does not stop the
                // remaining updates.
                List<string> errList = new List<string>();
                string errorMsg = null;

                //保存接口设置数据
                if (!setting.Update(settingInfo, out errorMsg))
                {
                    // The message from Setting.Update is passed on unchanged, and the method
                    // returns before any template is written or the cache entry is removed.
                    errorInfo = errorMsg;
                    return false;
                }

                #region   各短信内容设置保存

                //会员补卡通知短信
                if (!template.UpdateTemplate("MEMBER_CHANGECARD_NOTIFICATION_MSG", txt_MEMBER_CHANGECARD_NOTIFICATION_MSG, txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID))
                {
                    // Each of the 18 updates is independent: its result only adds a message to
                    // errList, and the next update runs whatever happened here.
                    errList.Add("保存“会员补卡通知短信”失败！");
                }

                //会员级别变通通知短信
                if (!template.UpdateTemplate("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG, txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“会员级别变通通知短信”失败！");
                }

                //会员升级通知短信
                if (!template.UpdateTemplate("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG", txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG, txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“会员升级通知短信”失败！");
                }

                //会员卡挂失通知短信
                if (!template.UpdateTemplate("MEMBER_FREEZE_NOTIFICATION_MSG", txt_MEMBER_FREEZE_NOTIFICATION_MSG, txt_MEMBER_FREEZE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“会员卡挂失通知短信”失败！");
                }

                //会员卡取消挂失通知短信
                if (!template.UpdateTemplate("MEMBER_UNFREEZE_NOTIFICATION_MSG", txt_MEMBER_UNFREEZE_NOTIFICATION_MSG, txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“会员卡取消挂失通知短信”失败！");
                }

                //会员充值通知短信
                if (!template.UpdateTemplate("WALLETCHARGE_NOTIFICATION_MSG", txt_WALLETCHARGE_NOTIFICATION_MSG, txt_WALLETCHARGE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“会员充值通知短信”失败！");
                }

                //会员提现通知短信
                if (!template.UpdateTemplate("WALLETWITHDRAW_NOTIFICATION_MSG", txt_WALLETWITHDRAW_NOTIFICATION_MSG, txt_WALLETWITHDRAW_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“会员提现通知短信”失败！");
                }

                //普通消费通知短信
                if (!template.UpdateTemplate("CONSUMECHARGE_NOTIFICATION_MSG", txt_CONSUMECHARGE_NOTIFICATION_MSG, txt_CONSUMECHARGE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“普通消费通知短信”失败！");
                }

                //计次卡划次消费通知短信
                if (!template.UpdateTemplate("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG, txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“计次卡划次消费通知短信”失败！");
                }

                //普通划次消费通知短信
                if (!template.UpdateTemplate("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG, txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“普通划次消费通知短信”失败！");
                }

                //快速消费/收银通知短信
                if (!template.UpdateTemplate("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG, txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“快速消费/收银通知短信”失败！");
                }

                //赠送商品|服务项目通知短信
                if (!template.UpdateTemplate("DONATE_CHARGEITEM_NOTIFICATION_MSG", txt_DONATE_CHARGEITEM_NOTIFICATION_MSG, txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“赠送商品/服务项目通知短信”失败！");
                }

                //赠送礼品通知短信
                if (!template.UpdateTemplate("DONATE_GIFT_NOTIFICATION_MSG", txt_DONATE_GIFT_NOTIFICATION_MSG, txt_DONATE_GIFT_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“赠送礼品通知短信”失败！");
                }

                //赠送积分通知短信
                if (!template.UpdateTemplate("DONATE_POINT_NOTIFICATION_MSG", txt_DONATE_POINT_NOTIFICATION_MSG, txt_DONATE_POINT_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“赠送积分通知短信”失败！");
                }

                //赠送代金券通知短信
                if (!template.UpdateTemplate("DONATE_VOUCHER_NOTIFICATION_MSG", txt_DONATE_VOUCHER_NOTIFICATION_MSG, txt_DONATE_VOUCHER_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“赠送代金券通知短信”失败！");
                }

                //礼品兑换通知短信
                if (!template.UpdateTemplate("GIFTEXCHANGE_NOTIFICATION_MSG", txt_GIFTEXCHANGE_NOTIFICATION_MSG, txt_GIFTEXCHANGE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“礼品兑换通知短信”失败！");
                }

                //售后服务到期通知短信
                if (!template.UpdateTemplate("SERVICEEXPIRE_NOTIFICATION_MSG", txt_SERVICEEXPIRE_NOTIFICATION_MSG, txt_SERVICEEXPIRE_NOTIFICATION_TemplateID))
                {
                    errList.Add("保存“售后服务到期通知短信”失败！");
                }

                //会员注册短信验证码设置保存
                if (!template.UpdateTemplate("MEMBER_REG_VERIFICATIONCODE_MSG", txt_MEMBER_REG_VERIFICATIONCODE_MSG, txt_MEMBER_REG_VERIFICATIONCODE_TemplateID))
                {
                    // This is the last of the 18 template updates; errList now holds one entry for
                    // each call that returned false.
                    errList.Add("保存“会员注册短信验证码短信”失败！");
                }

                #endregion

                //成功执行完删除cache记录
                if (this.Cache["SMS_INTERFACE_YUNSMS_CONFIGINFO"] != null)
                {
                    // The cached config entry is dropped once the settings are saved and every
                    // template update has been tried, even when some of them failed; if an
                    // exception occurs earlier, the entry stays.
                    this.Cache.Remove("SMS_INTERFACE_YUNSMS_CONFIGINFO");
                }

                // The else-if condition is always true when reached; errors are joined with
                // "<br/>" for display as HTML.
                if (errList.Count == 0)
                {
                    // "1" is set only on this path, which then falls through to return true.
                    saveStatus = "1";
                }
                else if (errList.Count > 0)
                {
                    // "2" means the settings row was saved but at least one template was not; the
                    // caller still gets false.
                    saveStatus = "2";
                    //有些保存失败
                    foreach (var item in errList)
                    {
                        // Each message ends with "<br/>", so with two failures errorInfo becomes
                        // the first message, "<br/>", the second message and a final "<br/>".
                        errorInfo += item + "<br/>";
                    }
                    // Returning false here makes Page_Load send errorInfo through ResponseError
                    // even though part of the data was saved.
                    return false;
                }

                // Reached only when the settings and all 18 templates were saved.
                return true;

                #endregion
            }
            catch (Exception e)
            {
                // An exception here can arrive after the settings or some templates are already
                // written; saveStatus then stays "0" and nothing already written is undone.
                errorInfo = "执行保存时发生异常：" + e.Message;
                return false;
            }
        }

        #endregion
    }
}
