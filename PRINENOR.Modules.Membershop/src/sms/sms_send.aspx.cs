/*
 * Handles the page that sends one SMS batch to recipients staged in a per-session temporary table.
 * On the first plain load, Page_Load fills the send-reason list and puts the configured SMS
 * interface's ID, name, send page URL and send type into hidden fields. A later request with
 * act=add reads those fields and the other form values back through Request.Form in Add. Add
 * validates the input, writes one master send record, then writes one item per staged row with its
 * placeholders filled in, deletes the staged rows and stores the distinct mobile numbers in
 * Session. AddSignature wraps the text with the interface signature before the record is built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using PRINENOR.Modules.Membershop.WebBase;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.sms
{
    using PRINENOR.Modules.Membershop.Core.Enums.SMS;
    public class sms_send : BasePage_Edit
    {
        /// <summary>
        /// Used by Add for the master record and then for each item; the masterID returned by the
        /// first call links the items to it.
        /// </summary>
        SMSSend smsSend = new SMSSend();
        /// <summary>
        /// Built fresh by each Add call; the item loop copies its schedule date, content and
        /// interface ID into every item.
        /// </summary>
        public SMSSendInfo entity;
        public SMSInterfaceInfo SMSInterfaceInfo;
        protected HtmlForm Form1;
        protected DropDownList ddlSendReason;
        protected PRINENOR.Controls.TextBox txtTemplateID;
        protected PRINENOR.Controls.TextBox txtContent;
        protected Label lblContentLength;
        protected RadioButtonList rbnSendOption;
        protected PRINENOR.Controls.TextBox txtPlanningSendDate;
        protected CheckBox ckbSaveTemplate;
        protected HiddenField hfKey;
        protected HiddenField hfSMSInterfaceID;
        protected HiddenField hfSMSInterfaceName;
        protected HiddenField hfSMSInterfaceSendPageURL;
        protected HiddenField hfSMSInterfaceSendType;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an AJAX call that is answered with ResponseOk or ResponseError
            // instead of the normal page; the value is lower-cased, so ADD and add both reach Add.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                string error = null;
                switch (act)
                {
                    case "add":
                        result = this.Add(out error);
                        break;
                    default:
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Add sets its error to an empty string at once, so null here only happens for
                    // an act other than add; for example, act=delete gets the unknown-parameter
                    // message.
                    if (error == null)
                    {
                        error = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(error);
                }
            }
            else
            {
                // Only the first plain load fills the dropdown and the hidden fields.
                if (!Page.IsPostBack)
                {
                    Session["SMS_MEMBERIDSTRING"] = "SMS_MEMBERIDSTRING";
                    Core.Business.SMS.SMSSendReason sendReason = new Core.Business.SMS.SMSSendReason();
                    DataTable dt = sendReason.GetDataList("", "Reason_Code ASC");
                    this.ddlSendReason.DataSource = dt;
                    this.ddlSendReason.DataTextField = "Reason_Name";
                    this.ddlSendReason.DataValueField = "Reason_Code";
                    this.ddlSendReason.DataBind();
                    // The interface comes from system configuration; its name and send type are
                    // posted back later, and Add uses the send type to choose between text
                    // validation and template validation.
                    string interface_id = base.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                    string interface_name = null;
                    string interface_sendpageurl = null;
                    string interface_sendtype = null;
                    SMSInterfaceInfo = new SMSInterface().GetEntity(interface_id);
                    interface_sendpageurl = SMSInterfaceInfo.Interface_SendPage_URL;
                    interface_name = SMSInterfaceInfo.Interface_Name;
                    interface_sendtype = SMSInterfaceInfo.Interface_SendType;
                    hfSMSInterfaceID.Value = interface_id;
                    hfSMSInterfaceName.Value = interface_name;
                    hfSMSInterfaceSendPageURL.Value = interface_sendpageurl;
                    hfSMSInterfaceSendType.Value = interface_sendtype;
                }
            }
        }
        private bool Add(out string errorInfo)
        {
            // Starting at an empty string keeps errorInfo non-null on every return path, including
            // the return when no item is stored.
            errorInfo = string.Empty;
            entity = new SMSSendInfo();
            DataTable dt_SendTep = null;
            SMSSendHelper sendHelper = new SMSSendHelper();
            string company_shortname = base.CompanyShortName;
            string shop_name = base.ShopName;
            string sessionID = Session.SessionID;
            try
            {
                // The hidden fields filled on first load come back here by their form names; Add
                // reads Request.Form rather than the controls.
                string interface_id = Request.Form["hfSMSInterfaceID"];
                string interface_name = Request.Form["hfSMSInterfaceName"];
                string interface_sendtype = Request.Form["hfSMSInterfaceSendType"];
                // The content is HTML-encoded before the empty check, so the check and the stored
                // text both use the encoded form.
                string msgContent = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                string sendReasonCode = Request.Form["ddlSendReason"];
                string saveTemplate = Request.Form["ckbSaveTemplate"];
                string sendOption = Request.Form["rbnSendOption"];
                string planningSendDate = null;//定时发送
                // The schedule date is read only when option 2 is chosen; any other option leaves
                // it null, and the send is dated at the current time.
                if (sendOption == "2")
                {
                    planningSendDate = Request.Form["txtPlanningSendDate"];
                }
                if (string.IsNullOrEmpty(sendReasonCode))
                {
                    errorInfo = "01|[发送目的]该项不能为空!";
                    return false;
                }
                if (interface_sendtype == "1")//文本接口
                {
                    if (string.IsNullOrEmpty(msgContent))
                    {
                        errorInfo = "01|[短信内容]该项不能为空!";
                        return false;
                    }
                    if (sendOption == "2")
                    {
                        if (string.IsNullOrEmpty(planningSendDate))
                        {
                            errorInfo = "01|如果为定时发送，则必须指定发送时间!";
                            return false;
                        }
                        // This first parse only tests the format; the same string is parsed again
                        // for the comparison and once more when stored, each time with the
                        // server's current culture.
                        try
                        {
                            DateTime.Parse(planningSendDate);
                        }
                        catch
                        {
                            errorInfo = "01|定时发送时间格式不正确!";
                            return false;
                        }
                        // Any time earlier than DateTime.Now at the moment of this check is
                        // rejected.
                        if (DateTime.Parse(planningSendDate) < DateTime.Now)
                        {
                            errorInfo = "01|定时发送时间必须晚于当前时间!";
                            return false;
                        }
                    }
                }
                else if (interface_sendtype == "2")//模板接口
                {
                    string templateID = Request.Form["txtTemplateID"];
                    // For the template send type, the typed content is replaced by a reference
                    // text built from the interface name and the posted template ID, and the empty
                    // and schedule checks do not run.
                    msgContent = "请参考 " + interface_name + "，模板ID：" + templateID;
                }
                string order_sort = "TempID ASC";
                // Recipients are the rows staged under this session's ID, in ascending TempID
                // order; the ID is quote-escaped because it sits inside a quoted filter literal.
                dt_SendTep = sendHelper.GetDataList("Session_ID='" + EscapeSql(sessionID) + "'", order_sort);
                if (dt_SendTep.Rows.Count == 0)
                {
                    errorInfo = "01|发送对象的数量不能为0!";
                    return false;
                }
                // sendMsg keeps the unsigned text for a saved template, while the sent text and
                // the template title both get the signature.
                string sendMsg = msgContent;
                //附加签名
                AddSignature(ref msgContent);
                entity.Shop_Code = base.ShopCode;
                entity.Shop_Name = base.ShopName;
                entity.Send_Reason = sendReasonCode;
                if (sendOption == "2")
                {
                    // With the template send type the date was never validated, so a bad or empty
                    // value throws here and the catch below reports it.
                    entity.Planning_Send_Date = DateTime.Parse(planningSendDate);
                }
                else
                {
                    entity.Planning_Send_Date = DateTime.Now;
                }
                entity.SMS_Content = msgContent;
                entity.SMS_Interface_ID = interface_id;
                entity.SMS_Interface_Name = interface_name;
                entity.Operator_Code = base.EmployeeID;
                entity.Operator_Name = base.EmployeeName;
                entity.Operate_Date = DateTime.Now;

                // A checked checkbox posts on, accepted here in any case; an unchecked one posts
                // nothing, which gives null.
                if (saveTemplate != null && saveTemplate.ToUpper() == "ON")
                {
                    SMSTemplate smsTemplateobj = new SMSTemplate();
                    SMSTemplateInfo smsTemplateEntity = new SMSTemplateInfo();

                    // The title is the first 20 characters of the signed text: a 35-character text
                    // gives a 20-character title, and a 12-character text is used whole.
                    smsTemplateEntity.Title = msgContent.Length > 20 ? msgContent.Substring(0, 20) : msgContent;
                    smsTemplateEntity.Content = sendMsg;
                    smsTemplateEntity.Create_Date = DateTime.Now;
                    smsTemplateEntity.Operator_Code = base.EmployeeID;
                    smsTemplateEntity.Operator_Name = base.EmployeeName;
                    // Stores the enum value as its decimal digits after converting it to a byte.
                    smsTemplateEntity.Status = Convert.ToByte(SMSTemplateStatus.Enabled).ToString("d");
                    smsTemplateEntity.Shop_Code = base.ShopCode;
                    smsTemplateEntity.Shop_Name = base.ShopName;
                    string smsTmpMsg = null;
                    // If a template with this title already exists, nothing is saved and sending
                    // continues; only a failed insert stops the send.
                    if (!smsTemplateobj.ExistsByName(smsTemplateEntity.Title) && !smsTemplateobj.Add(smsTemplateEntity, out smsTmpMsg))
                    {
                        errorInfo = "01|另存为模板时发生异常：" + smsTmpMsg;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            int masterID = 0;
            try
            {
                string content = null;
                // Send_Count is the number of staged rows, with duplicates of the same number
                // included.
                entity.Send_Count = dt_SendTep.Rows.Count;
                // The master record must be stored first, since masterID links every item written
                // below.
                bool succeeded = smsSend.Add(this.entity, out masterID, out content);
                if (!succeeded)
                {
                    errorInfo = content;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }


            try
            {
                int successCount = 0;
                foreach (DataRow dr in dt_SendTep.Rows)
                {
                    string memberID = dr["MemberID"].ToString();
                    string name = dr["Member_Name"].ToString();
                    string cardNo = dr["CardNo"].ToString();
                    string mobileNo = dr["MobileNo"].ToString();
                    SMSSendItemInfo smsSendItemInfo = new SMSSendItemInfo();
                    smsSendItemInfo.MasterID = masterID;
                    smsSendItemInfo.CardNo = cardNo;
                    smsSendItemInfo.MemberID = memberID;
                    smsSendItemInfo.Name = name;
                    smsSendItemInfo.MobileNo = mobileNo;
                    // Items for interface ID smscat, compared without case, get status 3, and all
                    // others get 9. A missing posted ID makes ToLower throw, which the outer catch
                    // reports after the master record already exists.
                    if (entity.SMS_Interface_ID.ToLower() == "smscat")
                    {
                        smsSendItemInfo.Send_Status = "3";//异步
                    }
                    else
                    {
                        smsSendItemInfo.Send_Status = "9";//未发送
                    }
                    smsSendItemInfo.Planning_Send_Date = entity.Planning_Send_Date;
                    smsSendItemInfo.SMS_Content = entity.SMS_Content;
                    // Placeholders are filled per recipient from the staged row and from the
                    // page's company and shop names, while entity.SMS_Content keeps them
                    // unreplaced; for example, 'Dear {MemberName}' for member Li becomes 'Dear
                    // Li'.
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("{MemberName}", name);
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("{CompanyName}", company_shortname);
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("{ShopName}", shop_name);
                    // An item failure only keeps its message and the loop goes on; the method
                    // fails only when no item at all was stored.
                    try
                    {
                        if (smsSend.AddItem(smsSendItemInfo))
                        {
                            successCount++;
                        }
                    }
                    catch (Exception ex2)
                    {
                        errorInfo = ex2.Message;
                    }

                }
                if (successCount == 0)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            try
            {
                // Staged rows are cleared only after the items are written; a failed delete is
                // ignored and does not change the result.
                sendHelper.DeleteSendTempBySessionID(sessionID);
            }
            catch { }
            List<string> mobileNums = new List<string>();
            // Keeps each distinct number in first-seen order, so rows A, B, A give the list A, B.
            foreach (DataRow dr in dt_SendTep.Rows)
            {
                string mobileno = dr["MobileNo"].ToString();
                if (!mobileNums.Contains(mobileno))
                {
                    mobileNums.Add(mobileno);
                }
            }
            Session["SMS_TAKEDMOBILENOS"] = mobileNums;
            return true;
        }
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so ab'c becomes ab''c; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }
        private void AddSignature(ref string msgContent)
        {
            // The signature comes from the configured interface, read again here, and not from the
            // posted interface ID.
            string interface_id = base.SystemConfig.BizConfigInfo.SMS_Interface_ID;
            SMSInterfaceInfo smsInterfaceInfo = new SMSInterface().GetEntity(interface_id);
            if (!string.IsNullOrEmpty(smsInterfaceInfo.Signature))
            {
                // Position 1 puts the bracketed signature before the text and position 2 puts it
                // after; for example, 'hi' with signature S and position 2 becomes 'hi【S】'. Any
                // other position, or an empty signature, leaves the text unchanged.
                if (smsInterfaceInfo.Signature_Position == "1")
                {
                    msgContent = "【" + smsInterfaceInfo.Signature + "】" + msgContent;
                }
                else if (smsInterfaceInfo.Signature_Position == "2")
                {
                    msgContent = msgContent + "【" + smsInterfaceInfo.Signature + "】";
                }
            }
        }
    }
}
