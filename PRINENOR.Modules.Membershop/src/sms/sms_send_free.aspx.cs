/*
 * Handles free sending of one SMS batch to mobile numbers typed by hand rather than to stored
 * members. Page_Load answers act=add requests by calling Add, and otherwise, on the first plain
 * load, fills the send-reason list and writes the configured SMS interface's ID, name, send page
 * URL and send type into hidden fields. Add reads those fields and the form values back, validates
 * them, splits the typed numbers into a one-column table and saves an optional template. It then
 * writes a master send record and one item per number. AddSignature adds the interface signature
 * before the record is built, and the distinct numbers are stored in Session.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Data;
using PRINENOR.Utils;

using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.sms
{
    /// <summary>
    /// 短信自由发送
    /// </summary>
    public class sms_send_free : BasePage_Edit
    {
        #region 变量定义
        /// <summary>
        /// Created anew by each Add call; the item loop copies its schedule date, content and
        /// interface ID into every item.
        /// </summary>
        public SMSSendInfo entity;
        /// <summary>
        /// Used for the master record and then for each item, which are tied together by the ID
        /// that the master insert returns.
        /// </summary>
        SMSSend smsSend = new SMSSend();
        public SMSInterfaceInfo SMSInterfaceInfo;
        #endregion

        #region 页面控件
        protected HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected PRINENOR.Controls.TextBox txtTemplateID;
        protected DropDownList ddlSendReason;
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
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX方法调用及响应
            // A non-empty act marks an AJAX request; it is lower-cased, so add in any letter case
            // reaches Add.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool responseResult = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add": //添加
                        responseResult = Add(out errorInfo);
                        break;
                    default:
                        break;
                }
                // Success writes ResponseOk; otherwise ResponseError receives whatever Add left in
                // errorInfo.
                if (responseResult)
                {
                    ResponseOk();
                }
                else
                {
                    // act was tested as non-empty above, so this test never passes and errorInfo
                    // stays null for an unknown act.
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }

                // The early return keeps AJAX requests from running the first-load setup below.
                return;
            }
            #endregion

            // The dropdown and the hidden fields are filled only on the first plain load.
            if (!Page.IsPostBack)
            {
                // This Session key is set to its own name each time the page is first loaded.
                Session["SMS_MEMBERIDSTRING"] = "SMS_MEMBERIDSTRING";


                // Reasons are listed by ascending code, shown by name and posted back by code, and
                // Add requires the posted code to be non-empty.
                DataTable dt = new SMSSendReason().GetDataList("", "Reason_Code ASC");

                ddlSendReason.DataSource = dt;
                ddlSendReason.DataTextField = "Reason_Name";
                ddlSendReason.DataValueField = "Reason_Code";
                ddlSendReason.DataBind();


                // The interface comes from system configuration, but Add later takes these values
                // from the posted hidden fields rather than from the configuration.
                string SMSInterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;

                string Interface_Name = null;
                string Interface_SendPage_URL = null;
                string Interface_SendType = null;

                //初始获取缺省的短信接口信息
                SMSInterfaceInfo = (new SMSInterface()).GetEntity(SMSInterfaceID);
                Interface_SendPage_URL = SMSInterfaceInfo.Interface_SendPage_URL;
                Interface_Name = SMSInterfaceInfo.Interface_Name;
                Interface_SendType = SMSInterfaceInfo.Interface_SendType;

                hfSMSInterfaceID.Value = SMSInterfaceID;
                hfSMSInterfaceName.Value = Interface_Name;
                hfSMSInterfaceSendPageURL.Value = Interface_SendPage_URL;
                hfSMSInterfaceSendType.Value = Interface_SendType;
            }
        }

        #region 私有函数
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Starting at an empty string keeps errorInfo non-null on every path, including the
            // return when no item is stored.
            errorInfo = string.Empty;

            entity = new SMSSendInfo();


            #region 获取所有该发送目的下的会员

            DataTable dateTable_Members = null;


            SMSSendHelper smsSendHelper = new SMSSendHelper();


            string companyShortName = CompanyShortName;
            string shopName = ShopName;

            string session_ID = Session.SessionID;

            try
            {
                // The hidden fields set on first load return here under their form names; the
                // controls themselves are not read.
                string tempInterfaceID = Request.Form["hfSMSInterfaceID"];
                string tempInterfaceName = Request.Form["hfSMSInterfaceName"];
                string tempInterfaceType = Request.Form["hfSMSInterfaceSendType"];
                // The text is HTML-encoded before the empty check, so both the check and the
                // stored content use the encoded form.
                string msgContent = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                string tempSendReason = Request.Form["ddlSendReason"];
                string tempSaveTemplateIsOn = Request.Form["ckbSaveTemplate"];
                string sendOption = Request.Form["rbnSendOption"];
                string planningSendDate = null;
                // Only option 2 reads a schedule date; any other option leaves it null, and the
                // send is dated at the current time.
                if (sendOption == "2")//定时发送
                {
                    planningSendDate = Request.Form["txtPlanningSendDate"];
                }


                if (string.IsNullOrEmpty(tempSendReason))
                {
                    errorInfo = "01|[发送目的]该项不能为空!";
                    return false;
                }
                // Send type "1" validates the typed content and the scheduled time; send type "2"
                // replaces the content with a reference to the provider's template ID.
                if (tempInterfaceType == "1")
                {
                    if (string.IsNullOrEmpty(msgContent))
                    {
                        errorInfo = "01|[短信内容]该项不能为空!";
                        return false;
                    }
                    if (sendOption == "2")//定时发送
                    {
                        if (string.IsNullOrEmpty(planningSendDate))
                        {
                            errorInfo = "01|如果为定时发送，则必须指定发送时间!";
                            return false;
                        }
                        // This parse only tests the format; the same string is parsed again for
                        // the comparison and once more when stored, each time with the server's
                        // culture.
                        try
                        {
                            DateTime.Parse(planningSendDate);
                        }
                        catch
                        {
                            errorInfo = "01|定时发送时间格式不正确!";
                            return false;
                        }
                        // Any time earlier than the moment of this check is rejected.
                        if (DateTime.Parse(planningSendDate) < DateTime.Now)
                        {
                            errorInfo = "01|定时发送时间必须晚于当前时间!";
                            return false;
                        }
                    }
                }
                else
                {
                    if (tempInterfaceType == "2")
                    {
                        string tempTemplateID = Request.Form["txtTemplateID"];
                        // With this send type the emptiness and schedule checks are skipped, so an
                        // unparseable date with option 2 throws at the later parse and the catch
                        // below reports it.
                        msgContent = "请参考 " + tempInterfaceName + "，模板ID：" + tempTemplateID;
                    }
                }

                // Numbers are required for every send type and are checked after the content
                // rules.
                string mobileNoStr = Request.Form["txtMobileNo"];
                if (string.IsNullOrEmpty(mobileNoStr))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }

                /**
                 * Create Temp table and add mobile no.
                 * 
                 * */

                dateTable_Members = new DataTable();
                dateTable_Members.Columns.Add("MobileNo");

                // The numbers are split on "|" only, with no trimming, so a trailing "|" gives an
                // empty entry that has to pass IsMobile, and a repeated number becomes a second
                // item.
                string[] mobileNos = mobileNoStr.Split('|');
                // The first number that fails IsMobile stops the whole send with an error naming
                // it; for example, 'A|x' fails on x before anything is stored.
                foreach (string mobileno in mobileNos)
                {
                    DataRow dr = dateTable_Members.NewRow();
                    dr["MobileNo"] = mobileno;

                    if (!DataValidator.IsMobile(mobileno))
                    {
                        errorInfo = "01|“" + mobileno + "”不是有效的手机号!";
                        return false;
                    }

                    // The row is built from the string itself; the DataRow filled above is never
                    // added to the table.
                    dateTable_Members.Rows.Add(mobileno);
                }
          


                // The unsigned text is kept for the template, and the signed text is what gets
                // sent.
                string saveTemplateMsgContent = msgContent;

                // The signature is added once to the shared text, before the per-number
                // placeholders are filled.
                AddSignature(ref msgContent);


                entity.Shop_Code = ShopCode;
                entity.Shop_Name = ShopName;
                entity.Send_Reason = tempSendReason;


                if (sendOption == "2")//定时发送
                {
                    entity.Planning_Send_Date = DateTime.Parse(planningSendDate);
                }
                else
                {
                    entity.Planning_Send_Date = DateTime.Now;
                }

                entity.SMS_Content = msgContent;

                entity.SMS_Interface_ID = tempInterfaceID;
                entity.SMS_Interface_Name = tempInterfaceName;

                entity.Operator_Code = EmployeeID;
                entity.Operator_Name = EmployeeName;
                entity.Operate_Date = DateTime.Now;

                #region 将该内容另存为模板
                // A checked box posts on, which is compared here in upper case; an unchecked box
                // posts nothing and gives null.
                if (tempSaveTemplateIsOn != null && tempSaveTemplateIsOn.ToUpper() == "ON")
                {
                    SMSTemplate business_SMSTemplate = new SMSTemplate();

                    SMSTemplateInfo smsTemplateInfo = new SMSTemplateInfo();

                    // The title is cut from the signed text and holds at most 20 characters: a
                    // 30-character text keeps its first 20, and an 8-character text is used whole.
                    smsTemplateInfo.Title = msgContent.Length > 20 ? msgContent.Substring(0, 20) : msgContent;
                    smsTemplateInfo.Content = saveTemplateMsgContent;
                    smsTemplateInfo.Create_Date = DateTime.Now;

                    smsTemplateInfo.Operator_Code = EmployeeID;
                    smsTemplateInfo.Operator_Name = EmployeeName;

                    // Format d stores the enum's underlying number as a string.
                    smsTemplateInfo.Status = PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSTemplateStatus.Enabled.ToString("d");

                    smsTemplateInfo.Shop_Code = ShopCode;
                    smsTemplateInfo.Shop_Name = ShopName;

                    string errorMsg = null;
                    // An existing template with the same title is left alone and the send goes on;
                    // only a failed insert stops it.
                    if (!business_SMSTemplate.ExistsByName(smsTemplateInfo.Title))
                    {
                        if (!business_SMSTemplate.Add(smsTemplateInfo, out errorMsg))
                        {
                            errorInfo = "01|另存为模板时发生异常：" + errorMsg;
                            return false;
                        }
                    }

                }
                #endregion

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion


            #region 添加到库
            int masterid = 0;
            try
            {
                string errorMessage = null;
                // Send_Count is the number of typed entries, with duplicates included, so 'A|B|A'
                // counts 3.
                entity.Send_Count = dateTable_Members.Rows.Count;

                // The master record is stored first because masterid links every item written
                // below.
                if (!smsSend.Add(entity, out masterid, out errorMessage))
                {
                    errorInfo = errorMessage;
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
                int rowCount = 0;

                string mobileNo;


                SMSSendItemInfo newEntity;

                foreach (DataRow dr in dateTable_Members.Rows)
                {
                    mobileNo = dr["MobileNo"].ToString();


                    newEntity = new SMSSendItemInfo();

                    newEntity.MasterID = masterid;
                    // The recipients are not members, so the member fields are empty and
                    // {MemberName} is left unreplaced in the text.
                    newEntity.CardNo = "";
                    newEntity.MemberID = "";
                    newEntity.Name = "";

                    newEntity.MobileNo = mobileNo;
                    // Interface ID smscat, matched without case, gives status 3, and any other ID
                    // gives 9. A missing posted ID makes ToLower throw into the outer catch after
                    // the master record has already been stored.
                    if (entity.SMS_Interface_ID.ToLower() == "smscat")
                    {
                        newEntity.Send_Status = "3";
                    }
                    else
                    {
                        newEntity.Send_Status = "9";
                    }

                    // Every item shares the batch's schedule date.
                    newEntity.Planning_Send_Date = entity.Planning_Send_Date;
                    newEntity.SMS_Content = entity.SMS_Content;

                    // Company and shop placeholders are filled per item from the page's names,
                    // while entity.SMS_Content keeps them unreplaced.
                    newEntity.SMS_Content = newEntity.SMS_Content.Replace("{CompanyName}", companyShortName);
                    newEntity.SMS_Content = newEntity.SMS_Content.Replace("{ShopName}", shopName);




                    try
                    {
                        // An item failure only records its message; false is returned only when no
                        // item at all was stored, and the master record stays in place.
                        if (smsSend.AddItem(newEntity))
                        {
                            rowCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = ex.Message;
                    }
                }

                // When no item was stored, the method returns false with the last item exception's
                // message, or with an empty string if AddItem only returned false.
                if (rowCount == 0)
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion



            #region 临时记录所有已选中会员的手机号
            // Keeps each distinct number in first-seen order, so A, B, A becomes A, B before the
            // list is stored in Session.
            List<string> mobileNoList = new List<string>();
            string tempMobileNo;
            foreach (DataRow dr in dateTable_Members.Rows)
            {
                tempMobileNo = dr["MobileNo"].ToString();
                if (!mobileNoList.Contains(tempMobileNo))
                {
                    mobileNoList.Add(tempMobileNo);
                }
            }
            Session["SMS_TAKEDMOBILENOS"] = mobileNoList;
            #endregion



            return true;
        }
        /// <summary>
        /// 添加短信签名
        /// </summary>
        /// <param name="msgContent"></param>
        private void AddSignature(ref string msgContent)
        {
            // The signature is read from the configured interface again, not from the posted
            // interface ID.
            string interfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
            SMSInterfaceInfo tempEntity = new SMSInterface().GetEntity(interfaceID);
            if (!string.IsNullOrEmpty(tempEntity.Signature))
            {
                // Position 1 prefixes the bracketed signature and position 2 appends it; for
                // example, 'hi' with signature S and position 1 becomes '【S】hi'. Any other
                // position, or an empty signature, leaves the text as it was.
                if (tempEntity.Signature_Position == "1")
                {
                    msgContent = "【" + tempEntity.Signature + "】" + msgContent;
                    return;
                }
                if (tempEntity.Signature_Position == "2")
                {
                    msgContent = msgContent + "【" + tempEntity.Signature + "】";
                    return;
                }
            }
        }
        #endregion
    }
}
