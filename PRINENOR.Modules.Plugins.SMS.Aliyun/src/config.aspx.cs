/*
 * Drives the SMS settings page in two modes. When the act query value is present, the request is
 * treated as an AJAX call: "save" reads the three settings and eighteen template text/ID pairs
 * from the posted form, validates the settings, writes the settings, then writes each template,
 * and drops a cached config entry. The outcome is reported through ResponseOk or ResponseError.
 * Without act, the first GET loads the settings record and the whole template table and copies
 * each template's text and ID into its pair of text boxes. The template key strings used for
 * loading and for saving are the same eighteen "_MSG" keys, so a row is read and written under one
 * key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using System.Data;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun
{
    public partial class config : BasePage
    {
        /// <summary>
        /// Business object for the settings record; GetEntity loads it for display and Update
        /// writes it in Save.
        /// </summary>
        private ClassLibrary.Business.Setting setting = new ClassLibrary.Business.Setting();
        /// <summary>
        /// Holds the loaded settings on a first GET; Save replaces it with a new object filled from
        /// the form.
        /// </summary>
        public ClassLibrary.Models.SettingInfo settingInfo = new ClassLibrary.Models.SettingInfo();

        /// <summary>
        /// Business object for the template table; GetDataList feeds the page and UpdateTemplate
        /// writes one row by key.
        /// </summary>
        private ClassLibrary.Business.SMSTemplate template = new ClassLibrary.Business.SMSTemplate();
        public string interfaceName;
        /// <summary>
        /// Filled on a first GET from the interfaceID query value.
        /// </summary>
        public Membershop.Core.Models.SMS.SMSInterfaceInfo interfaceInfo = new Membershop.Core.Models.SMS.SMSInterfaceInfo();

        /// <summary>
        /// A request that carries act never reaches the form-filling branch, because the AJAX
        /// branch ends with return.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // act is lower-cased below, so "Save" and "SAVE" both reach the save case.
            string action = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                //AJAX请求
                action = action.ToLower();
                bool isSaved = false;
                // errorInfo starts as null and is only set by Save or by the unknown-act branch.
                string saveStatus = null,errorInfo=null;
                switch (action)
                {
                    case "save":
                        // Save reports failure through its return value and errorInfo; exceptions
                        // inside it are caught there and turned into messages.
                        isSaved = Save(out saveStatus, out errorInfo);
                        break;
                }

                if (isSaved)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Only "save" is recognised. For any other act, isSaved stays false and the message
                    // is replaced by the unknown-parameter text. For "save", the message built
                    // inside Save is passed on unchanged.
                    if (action != "save") errorInfo = "未知的参数值：act=" + action;
                    this.ResponseError(errorInfo);
                }
                // Stops here so a page load that is an AJAX call does not also run the
                // form-filling code.
                return;
            }

            // Filling only on the first request means a postback keeps the values the user typed
            // instead of reloading them.
            if (!Page.IsPostBack)
            {
                //通过URL传参判断是哪个平台的时，此处是阿里云时的接收处理
                string interfaceID = Request.QueryString["interfaceID"];
                // The loaded interface record is kept in the public field; interfaceID may be null
                // when the query value is absent.
                interfaceInfo = new Membershop.Core.Business.SMS.SMSInterface()
                                            .GetEntity(interfaceID);

                // The three boxes below show this record's fields as stored.
                settingInfo = setting.GetEntity();
                //设置短信参数接收符ID、接收符Key、短信签名
                txtAccessKeyId.Text = settingInfo.AccessKeyId;
                txtAccessKeySecret.Text = settingInfo.AccessKeySecret;
                txtSignature.Text = settingInfo.Signature;

                // Called with two empty arguments; the returned table must hold a row for each of
                // the eighteen keys used below, or GetTemplateContent and GetTemplateID throw.
                DataTable dtbData = template.GetDataList("","");

                //短信内容
                txt_MEMBER_CHANGECARD_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
                txt_MEMBER_FREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "MEMBER_FREEZE_NOTIFICATION_MSG");
                txt_MEMBER_UNFREEZE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "MEMBER_UNFREEZE_NOTIFICATION_MSG");
                txt_WALLETCHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "WALLETCHARGE_NOTIFICATION_MSG");
                txt_WALLETWITHDRAW_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "WALLETWITHDRAW_NOTIFICATION_MSG");
                txt_CONSUMECHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "CONSUMECHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                txt_DONATE_CHARGEITEM_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                txt_DONATE_GIFT_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "DONATE_GIFT_NOTIFICATION_MSG");
                txt_DONATE_POINT_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "DONATE_POINT_NOTIFICATION_MSG");
                txt_DONATE_VOUCHER_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "DONATE_VOUCHER_NOTIFICATION_MSG");
                txt_GIFTEXCHANGE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "GIFTEXCHANGE_NOTIFICATION_MSG");
                txt_SERVICEEXPIRE_NOTIFICATION_MSG.Text = GetTemplateContent(dtbData, "SERVICEEXPIRE_NOTIFICATION_MSG");
                txt_MEMBER_REG_VERIFICATIONCODE_MSG.Text = GetTemplateContent(dtbData, "MEMBER_REG_VERIFICATIONCODE_MSG");

                //模板编号ID
                txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "MEMBER_CHANGECARD_NOTIFICATION_MSG");
                // Each ID box reads the same "_MSG" row as its text box, only from the Template_ID
                // column, so text and ID always come from one row.
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
                txt_MEMBER_FREEZE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "MEMBER_FREEZE_NOTIFICATION_MSG");
                txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "MEMBER_UNFREEZE_NOTIFICATION_MSG");
                txt_WALLETCHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "WALLETCHARGE_NOTIFICATION_MSG");
                txt_WALLETWITHDRAW_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "WALLETWITHDRAW_NOTIFICATION_MSG");
                txt_CONSUMECHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "CONSUMECHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "DONATE_CHARGEITEM_NOTIFICATION_MSG");
                txt_DONATE_GIFT_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "DONATE_GIFT_NOTIFICATION_MSG");
                txt_DONATE_POINT_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "DONATE_POINT_NOTIFICATION_MSG");
                txt_DONATE_VOUCHER_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "DONATE_VOUCHER_NOTIFICATION_MSG");
                txt_GIFTEXCHANGE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "GIFTEXCHANGE_NOTIFICATION_MSG");
                txt_SERVICEEXPIRE_NOTIFICATION_TemplateID.Text = GetTemplateID(dtbData, "SERVICEEXPIRE_NOTIFICATION_MSG");
                txt_MEMBER_REG_VERIFICATIONCODE_TemplateID.Text = GetTemplateID(dtbData, "MEMBER_REG_VERIFICATIONCODE_MSG");
            }
        }

        /// <summary>
        /// 获取指定模板的内容，用于页面填充
        /// </summary>
        /// <param name="dtbData">所有模板内容</param>
        /// <param name="key">模板类型，如：订单提交通知</param>
        /// <returns>对应的内容</returns>
        private string GetTemplateContent(DataTable dtbData, string key)
        {
            // Finds rows with DataTable.Select and takes the first; with key
            // GIFTEXCHANGE_NOTIFICATION_MSG the filter is
            // Template_Key='GIFTEXCHANGE_NOTIFICATION_MSG'. No matching row throws
            // IndexOutOfRangeException, and a DBNull value turns into an empty string through
            // ToString.
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_value"].ToString();
        }

        /// <summary>
        /// 获取指定模板的编号，用于页面填充
        /// </summary>
        /// <param name="dtbData">所有模板内容</param>
        /// <param name="key">模板类型，如：订单提交通知</param>
        private string GetTemplateID(DataTable dtbData, string key)
        {
            // Same lookup as GetTemplateContent, but returns the Template_ID column; if several
            // rows match, only the first is used.
            return dtbData.Select("Template_Key='" + key + "'")[0]["Template_ID"].ToString();
        }

        /// <summary>
        /// 执行配置保存操作（成功时写入设置信息、模板数据）
        /// </summary>
        /// <param name="errorInfo">失败时的错误信息</param>
        /// <returns>成功or失败</returns>
        private bool Save(out string saveStatus,out string errorInfo)
        {
            // saveStatus ends as "0" if the method stops early, "1" when everything is saved, and
            // "2" on partial template failure.
            saveStatus = "0";
            // Starts empty rather than null so failure texts can be appended with += further down.
            errorInfo = string.Empty;

            // A new object filled only from the posted values; any property not set here keeps its
            // default when passed to setting.Update.
            settingInfo = new ClassLibrary.Models.SettingInfo();

            //定义各短信模板的内容对象
            string txt_MEMBER_CHANGECARD_NOTIFICATION_MSG = "",
                   txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG = "",
                   txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG = "",
                   txt_MEMBER_FREEZE_NOTIFICATION_MSG = "",
                   txt_MEMBER_UNFREEZE_NOTIFICATION_MSG = "",
                   txt_WALLETCHARGE_NOTIFICATION_MSG = "",
                   txt_WALLETWITHDRAW_NOTIFICATION_MSG = "",
                   txt_CONSUMECHARGE_NOTIFICATION_MSG = "",
                   txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG = "",
                   txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG = "",
                   txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG = "",
                   txt_DONATE_CHARGEITEM_NOTIFICATION_MSG = "",
                   txt_DONATE_GIFT_NOTIFICATION_MSG = "",
                   txt_DONATE_POINT_NOTIFICATION_MSG = "",
                   txt_DONATE_VOUCHER_NOTIFICATION_MSG = "",
                   txt_GIFTEXCHANGE_NOTIFICATION_MSG = "",
                   txt_SERVICEEXPIRE_NOTIFICATION_MSG = "",
                   txt_MEMBER_REG_VERIFICATIONCODE_MSG = "";

            //定义各个短信模板的参数
            string txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID = "",
                   txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID = "",
                   txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID = "",
                   txt_MEMBER_FREEZE_NOTIFICATION_TemplateID = "",
                   txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID = "",
                   txt_WALLETCHARGE_NOTIFICATION_TemplateID = "",
                   txt_WALLETWITHDRAW_NOTIFICATION_TemplateID = "",
                   txt_CONSUMECHARGE_NOTIFICATION_TemplateID = "",
                   txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID = "",
                   txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID = "",
                   txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID = "",
                   txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID = "",
                   txt_DONATE_GIFT_NOTIFICATION_TemplateID = "",
                   txt_DONATE_POINT_NOTIFICATION_TemplateID = "",
                   txt_DONATE_VOUCHER_NOTIFICATION_TemplateID = "",
                   txt_GIFTEXCHANGE_NOTIFICATION_TemplateID = "",
                   txt_SERVICEEXPIRE_NOTIFICATION_TemplateID = "",
                   txt_MEMBER_REG_VERIFICATIONCODE_TemplateID = "";

            // The locals above share names with the page's TextBox fields and hide them in this
            // method, so every value comes from Request.Form by field name; the posted field names
            // must match these strings exactly.
            try
            {
                // Request.Form returns null for a field that was not posted; the checks below
                // treat null and empty alike.
                settingInfo.AccessKeyId = Request.Form["txtAccessKeyId"];
                settingInfo.AccessKeySecret = Request.Form["txtAccessKeySecret"];
                settingInfo.Signature = Request.Form["txtSignature"];

                //模板内容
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
                txt_SERVICEEXPIRE_NOTIFICATION_MSG = Request.Form["txt_SERVICEEXPIRE_NOTIFICATION_MSG"];
                txt_MEMBER_REG_VERIFICATIONCODE_MSG = Request.Form["txt_MEMBER_REG_VERIFICATIONCODE_MSG"];

                //模板参数
                txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID = Request.Form["txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID"];
                txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID = Request.Form["txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID"];
                txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID = Request.Form["txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID"];
                txt_MEMBER_FREEZE_NOTIFICATION_TemplateID = Request.Form["txt_MEMBER_FREEZE_NOTIFICATION_TemplateID"];
                txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID = Request.Form["txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID"];
                txt_WALLETCHARGE_NOTIFICATION_TemplateID = Request.Form["txt_WALLETCHARGE_NOTIFICATION_TemplateID"];
                txt_WALLETWITHDRAW_NOTIFICATION_TemplateID = Request.Form["txt_WALLETWITHDRAW_NOTIFICATION_TemplateID"];
                txt_CONSUMECHARGE_NOTIFICATION_TemplateID = Request.Form["txt_CONSUMECHARGE_NOTIFICATION_TemplateID"];
                txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID = Request.Form["txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID"];
                txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID = Request.Form["txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID"];
                txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID = Request.Form["txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID"];
                txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID = Request.Form["txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID"];
                txt_DONATE_GIFT_NOTIFICATION_TemplateID = Request.Form["txt_DONATE_GIFT_NOTIFICATION_TemplateID"];
                txt_DONATE_POINT_NOTIFICATION_TemplateID = Request.Form["txt_DONATE_POINT_NOTIFICATION_TemplateID"];
                txt_DONATE_VOUCHER_NOTIFICATION_TemplateID = Request.Form["txt_DONATE_VOUCHER_NOTIFICATION_TemplateID"];
                txt_GIFTEXCHANGE_NOTIFICATION_TemplateID = Request.Form["txt_GIFTEXCHANGE_NOTIFICATION_TemplateID"];
                txt_SERVICEEXPIRE_NOTIFICATION_TemplateID = Request.Form["txt_SERVICEEXPIRE_NOTIFICATION_TemplateID"];
                txt_MEMBER_REG_VERIFICATIONCODE_TemplateID = Request.Form["txt_MEMBER_REG_VERIFICATIONCODE_TemplateID"];

                // Only the three settings are required and are checked in this order, so the first
                // missing one is the one reported. Template texts and IDs are not checked and may
                // be passed on as null or empty.
                if (string.IsNullOrEmpty(settingInfo.AccessKeyId)) { errorInfo = "01|AccessKeyId不能为空！"; return false; }
                if (string.IsNullOrEmpty(settingInfo.AccessKeySecret)) { errorInfo = "01|AccessKeySecret不能为空！"; return false; }
                if (string.IsNullOrEmpty(settingInfo.Signature)) { errorInfo = "01|短信签名不能为空！"; return false; }
            }
            catch (Exception ex)
            {
                // Anything thrown while reading the form ends the save before any write takes
                // place.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Collecting failures instead of returning lets every template be attempted even
                // after one fails.
                var allFailureList = new List<string>();//所有失败的短信提示信息集合

                //更新短信配置
                string errorMsg = null;
                // Settings are written first; if this fails, the method returns before any
                // template is touched.
                if (!setting.Update(settingInfo, out errorMsg))
                {
                    // The business layer's own message is passed on unchanged.
                    errorInfo = errorMsg;
                    return false;
                }

                //更新各模板的参数
                if (!template.UpdateTemplate("MEMBER_CHANGECARD_NOTIFICATION_MSG", txt_MEMBER_CHANGECARD_NOTIFICATION_MSG, txt_MEMBER_CHANGECARD_NOTIFICATION_TemplateID))
                {
                    // Each failure adds a readable label for that template; the labels are only
                    // read after all eighteen calls.
                    allFailureList.Add("保存“会员补卡通知短信”失败！");
                }
                if (!template.UpdateTemplate("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", txt_MEMBER_CHANGELEVEL_NOTIFICATION_MSG, txt_MEMBER_CHANGELEVEL_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“会员级别变通通知短信”失败！");
                }
                if (!template.UpdateTemplate("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG", txt_MEMBER_LEVELUPGRADE_NOTIFICATION_MSG, txt_MEMBER_LEVELUPGRADE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“会员升级通知短信”失败！");
                }
                if (!template.UpdateTemplate("MEMBER_FREEZE_NOTIFICATION_MSG", txt_MEMBER_FREEZE_NOTIFICATION_MSG, txt_MEMBER_FREEZE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“会员卡挂失通知短信”失败！");
                }
                if (!template.UpdateTemplate("MEMBER_UNFREEZE_NOTIFICATION_MSG", txt_MEMBER_UNFREEZE_NOTIFICATION_MSG, txt_MEMBER_UNFREEZE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“会员卡取消挂失通知短信”失败！");
                }
                if (!template.UpdateTemplate("WALLETCHARGE_NOTIFICATION_MSG", txt_WALLETCHARGE_NOTIFICATION_MSG, txt_WALLETCHARGE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“会员充值通知短信”失败！");
                }
                if (!template.UpdateTemplate("WALLETWITHDRAW_NOTIFICATION_MSG", txt_WALLETWITHDRAW_NOTIFICATION_MSG, txt_WALLETWITHDRAW_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“会员提现通知短信”失败！");
                }
                if (!template.UpdateTemplate("CONSUMECHARGE_NOTIFICATION_MSG", txt_CONSUMECHARGE_NOTIFICATION_MSG, txt_CONSUMECHARGE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“普通消费通知短信”失败！");
                }
                if (!template.UpdateTemplate("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG, txt_CONSUME_POINTCARD_CHARGE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“计次卡划次消费通知短信”失败！");
                }
                if (!template.UpdateTemplate("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", txt_CONSUME_POINT_CHARGE_NOTIFICATION_MSG, txt_CONSUME_POINT_CHARGE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“普通划次消费通知短信”失败！");
                }
                if (!template.UpdateTemplate("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG, txt_CONSUME_SIMPLE_CHARGE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“快速消费/收银通知短信”失败！");
                }
                if (!template.UpdateTemplate("DONATE_CHARGEITEM_NOTIFICATION_MSG", txt_DONATE_CHARGEITEM_NOTIFICATION_MSG, txt_DONATE_CHARGEITEM_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“赠送商品/服务项目通知短信”失败！");
                }
                if (!template.UpdateTemplate("DONATE_GIFT_NOTIFICATION_MSG", txt_DONATE_GIFT_NOTIFICATION_MSG, txt_DONATE_GIFT_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“赠送礼品通知短信”失败！");
                }
                if (!template.UpdateTemplate("DONATE_POINT_NOTIFICATION_MSG", txt_DONATE_POINT_NOTIFICATION_MSG, txt_DONATE_POINT_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“赠送积分通知短信”失败！");
                }
                if (!template.UpdateTemplate("DONATE_VOUCHER_NOTIFICATION_MSG", txt_DONATE_VOUCHER_NOTIFICATION_MSG, txt_DONATE_VOUCHER_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“赠送代金券通知短信”失败！");
                }
                if (!template.UpdateTemplate("GIFTEXCHANGE_NOTIFICATION_MSG", txt_GIFTEXCHANGE_NOTIFICATION_MSG, txt_GIFTEXCHANGE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“礼品兑换通知短信”失败！");
                }
                if (!template.UpdateTemplate("SERVICEEXPIRE_NOTIFICATION_MSG", txt_SERVICEEXPIRE_NOTIFICATION_MSG, txt_SERVICEEXPIRE_NOTIFICATION_TemplateID))
                {
                    allFailureList.Add("保存“售后服务到期通知短信”失败！");
                }
                if (!template.UpdateTemplate("MEMBER_REG_VERIFICATIONCODE_MSG", txt_MEMBER_REG_VERIFICATIONCODE_MSG, txt_MEMBER_REG_VERIFICATIONCODE_TemplateID))
                {
                    allFailureList.Add("保存“会员注册短信验证码短信”失败！");
                }

                // Runs after the settings and template writes, even when some templates failed.
                // Anything later reading this cache key finds it empty, instead of the values that
                // were there before the save.
                if (Cache["SMS_INTERFACE_ALIYUN_CONFIGINFO"] != null)
                    Cache.Remove("SMS_INTERFACE_ALIYUN_CONFIGINFO");

                #region 输出操作标识、错误提示

                // With all eighteen updates succeeding, the list is empty, saveStatus becomes "1"
                // and the method returns true.
                if (allFailureList.Count == 0)
                    saveStatus = "1";
                else if (allFailureList.Count > 0)
                {
                    // Partial failure returns false with saveStatus "2", although the settings and the
                    // successful templates are already written. Messages are joined with "<br/>"
                    // because the text is shown as HTML.
                    saveStatus = "2";
                    foreach (var item in allFailureList)
                    {
                        // With two failures, errorInfo becomes "A<br/>B<br/>", including a
                        // trailing break.
                        errorInfo += item + "<br/>";
                    }
                    return false;
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // An exception here may come after the settings or some templates were already
                // written; those writes are not undone in this method.
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
