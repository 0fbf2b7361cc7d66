/*
 * Serves a page for sending birthday greeting SMS to members whose birth month and day match a
 * chosen date, and answers AJAX calls on the same URL. When the query string carries "act",
 * Page_Load handles the call and returns early. "getmembercount" writes the number of matching
 * members, and "add" runs Add. Add checks the posted form, stores one SMSSendInfo master record,
 * can save the text as a template, then stores one SMSSendItemInfo per member with placeholders
 * filled in. On a first normal load, hidden fields get today's date and the configured SMS
 * interface, which Add later reads back from the form by name.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Data;
using PRINENOR.Utils;

using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.sms
{
    /// <summary>
    /// 会员生日问候
    /// </summary>
    public class member_birthday_greet : BasePage_Edit
    {
        #region 变量定义
        /// <summary>
        /// Add replaces this on every call, so it only holds the values of the latest request.
        /// </summary>
        public SMSSendInfo entity;
        /// <summary>
        /// Shared by Add for both the master record (Add) and each per-member row (AddItem).
        /// </summary>
        SMSSend smsSend = new SMSSend();
        /// <summary>
        /// Set only during a first, non-postback load; on other requests it stays null.
        /// </summary>
        public SMSInterfaceInfo SMSInterfaceInfo;
        #endregion

        #region 页面控件
        protected HtmlForm Form1;
        protected RadioButtonList rbnBirthDate;
        protected HiddenField hfTodayValue;
        protected PRINENOR.Controls.TextBox txtBirthDate;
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
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX方法调用及响应
            // Any non-empty act skips normal page processing; the branch writes its own response
            // and returns.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();

                bool responseResult = false;
                string errorInfo = null;
                // Any act needs birthdate in the query string, since Replace on a missing (null)
                // value throws. Dashes become "|" for the filter call and are turned back into
                // dashes afterwards, so a yyyy-MM-dd value comes through in the same shape.
                string birthDate = Request.QueryString["birthdate"].Replace("-", "|");
                birthDate = SecurityHelper.FiltrateSqlInjectionCharacters(birthDate).Replace("|", "-");//做SQL注入校验后，反替换
                switch (act)
                {
                    case "add": //添加
                        responseResult = Add(birthDate, out errorInfo);
                        break;
                    // Writes the bare count as the whole response body and ends the response, so
                    // this case never reaches ResponseOk below.
                    case "getmembercount":
                        int memberCount = 0;
                        responseResult = GetMemberCount(birthDate, out memberCount, out errorInfo);
                        if (responseResult)
                        {
                            Response.Write(memberCount.ToString());
                            Response.End();
                        }
                        else
                        {
                            ResponseError();
                            Response.End();
                        }
                        break;
                    default:
                        break;
                }
                // Reached by "add" and by unknown acts. An unknown act leaves responseResult false
                // and errorInfo null.
                if (responseResult)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    // errorInfo is passed on as is, including any "01|" prefix that Add put in
                    // front of it.
                    ResponseError(errorInfo);
                }

                return;
            }
            #endregion

            // Runs only on the first load; on postbacks the hidden fields keep their posted
            // values.
            if (!Page.IsPostBack)
            {
                // Invariant culture keeps the format yyyy-MM-dd whatever the server culture is.
                hfTodayValue.Value = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);//当前日期

                rbnBirthDate.SelectedValue = "1";

                string SMSInterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;

                string Interface_Name = null;
                string Interface_SendPage_URL = null;
                string Interface_SendType = null;

                //初始获取缺省的短信接口信息
                SMSInterfaceInfo = (new SMSInterface()).GetEntity(SMSInterfaceID);
                Interface_SendPage_URL = SMSInterfaceInfo.Interface_SendPage_URL;
                Interface_Name = SMSInterfaceInfo.Interface_Name;
                Interface_SendType = SMSInterfaceInfo.Interface_SendType;

                // Add reads these four values back through Request.Form using the same control
                // names.
                hfSMSInterfaceID.Value = SMSInterfaceID;
                hfSMSInterfaceName.Value = Interface_Name;
                hfSMSInterfaceSendPageURL.Value = Interface_SendPage_URL;
                hfSMSInterfaceSendType.Value = Interface_SendType;
            }
        }

        #region 私有函数
        /// <summary>
        /// 获取会员数量
        /// </summary>
        /// <param name="birthDate"></param>
        /// <param name="memberCount"></param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool GetMemberCount(string birthDate, out int memberCount, out string errorInfo)
        {
            memberCount = 0;
            errorInfo = string.Empty;

            try
            {
                // An empty date, or one that fails to parse just below, falls back to
                // DateHelper.NULL_DATE rather than failing the call.
                if (string.IsNullOrEmpty(birthDate))
                {
                    birthDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                DateTime parsedBirthDate;
                if (!DateTime.TryParse(birthDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedBirthDate))
                {
                    parsedBirthDate = DateHelper.NULL_DATE;
                }
                // Reformatting through DateTime means only a yyyy-MM-dd string built by this code
                // is placed in the filter text.
                birthDate = parsedBirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                // Only month and day are compared, so the year is ignored. An input of the 12th of
                // May in any year matches every member born on the 12th of May.
                string filterClause = "(month(BirthDate) = month('" + birthDate + "') and day(BirthDate) = day('" + birthDate + "'))";

                // Uses the same filter that Add builds, so the count shown beforehand matches the
                // list Add fetches at that moment.
                memberCount = Member.GetMemberDataListCnt(filterClause);

                return true;
            }
            catch (Exception ex)
            {
                // The raw exception message goes back without the "01|" prefix that Add's
                // validation messages carry.
                errorInfo = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(string birthDate, out string errorInfo)
        {
            // The entity is replaced before any check runs, so a call that fails still leaves a
            // new empty entity on the page.
            errorInfo = string.Empty;
            entity = new SMSSendInfo();


            #region 获取所有该发送目的下的会员

            DataTable dateTable_Members = null;


            SMSSendHelper smsSendHelper = new SMSSendHelper();


            // Read once here and reused for placeholder replacement in the per-member loop.
            string companyShortName = CompanyShortName;
            string shopName = ShopName;

            try
            {
                string tempInterfaceID = Request.Form["hfSMSInterfaceID"];
                string tempInterfaceName = Request.Form["hfSMSInterfaceName"];
                string tempInterfaceType = Request.Form["hfSMSInterfaceSendType"];
                // Encoded before the empty check and before storage, so both the send records and
                // the template keep the HTML-encoded text.
                string msgContent = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                // The "d" format turns the enum value into its numeric string.
                string tempSendReason = PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSSendReason.BirthdayGreet.ToString("d");
                // An unchecked checkbox is not posted, so this is null in that case; the check
                // further down handles that.
                string tempSaveTemplateIsOn = Request.Form["ckbSaveTemplate"];
                string sendOption = Request.Form["rbnSendOption"];
                string planningSendDate = null;
                if (sendOption == "2")//定时发送
                {
                    planningSendDate = Request.Form["txtPlanningSendDate"];
                }


                if (string.IsNullOrEmpty(tempSendReason))
                {
                    errorInfo = "01|[发送目的]该项不能为空!";
                    return false;
                }
                // Content and schedule are checked only for interface type "1". Type "2" replaces
                // the content with a text naming the interface and template ID. Any other type
                // passes through unchecked.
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
                        try
                        {
                            // This first parse only tells a bad format apart from a past time. It
                            // uses the server's current culture, unlike the invariant parsing used
                            // for the birth date.
                            DateTime.Parse(planningSendDate);
                        }
                        catch
                        {
                            errorInfo = "01|定时发送时间格式不正确!";
                            return false;
                        }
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
                        msgContent = "请参考 " + tempInterfaceName + "，模板ID：" + tempTemplateID;
                    }
                }

                // Same normalisation as in GetMemberCount, so both build an identical filter from
                // the same input.
                if (string.IsNullOrEmpty(birthDate))
                {
                    birthDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                DateTime parsedBirthDate;
                if (!DateTime.TryParse(birthDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedBirthDate))
                {
                    parsedBirthDate = DateHelper.NULL_DATE;
                }
                birthDate = parsedBirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                string filterClause = "(month(BirthDate) = month('" + birthDate + "') and day(BirthDate) = day('" + birthDate + "'))";

                // Sorted by MemberID ascending, which is also the order the item rows are written
                // in.
                dateTable_Members = Member.GetMemberDataList(filterClause, "MemberID ASC");


                // When no member matches, the call stops before anything is stored.
                if (dateTable_Members.Rows.Count == 0)
                {
                    errorInfo = "01|发送对象的数量不能为0!";
                    return false;
                }


                // The template keeps the text from before the signature is added, so a reused
                // template does not carry the signature twice.
                string saveTemplateMsgContent = msgContent;

                // The signature is added before the per-member placeholder replacement, so
                // placeholders inside the signature are also filled.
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
                    // Immediate sends are stamped with the current time as their planned send
                    // date.
                    entity.Planning_Send_Date = DateTime.Now;
                }

                entity.SMS_Content = msgContent;

                entity.SMS_Interface_ID = tempInterfaceID;
                entity.SMS_Interface_Name = tempInterfaceName;

                entity.Operator_Code = EmployeeID;
                entity.Operator_Name = EmployeeName;
                entity.Operate_Date = DateTime.Now;

                #region 将该内容另存为模板
                // The title is the first 20 characters of the signed text, while the content is
                // unsigned. If the signature is placed in front, the title starts with the
                // bracketed signature. If a template with that title already exists, nothing is
                // saved and the send goes on.
                if (tempSaveTemplateIsOn != null && tempSaveTemplateIsOn.ToUpper() == "ON")
                {
                    SMSTemplate business_SMSTemplate = new SMSTemplate();

                    SMSTemplateInfo smsTemplateInfo = new SMSTemplateInfo();

                    smsTemplateInfo.Title = msgContent.Length > 20 ? msgContent.Substring(0, 20) : msgContent;
                    smsTemplateInfo.Content = saveTemplateMsgContent;
                    smsTemplateInfo.Create_Date = DateTime.Now;

                    smsTemplateInfo.Operator_Code = EmployeeID;
                    smsTemplateInfo.Operator_Name = EmployeeName;

                    smsTemplateInfo.Status = PRINENOR.Modules.Membershop.Core.Enums.SMS.SMSTemplateStatus.Enabled.ToString("d");

                    smsTemplateInfo.Shop_Code = ShopCode;
                    smsTemplateInfo.Shop_Name = ShopName;

                    string errorMsg = null;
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
                // This catch covers the form checks, the member query and the template save; none
                // of these has stored any send data yet.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion


            #region 添加到库
            int masterid = 0;
            try
            {
                string errorMessage = null;
                // Records how many members matched, even if some item rows fail to store later.
                entity.Send_Count = dateTable_Members.Rows.Count;

                // masterid comes back from the store and links every item row to this master
                // record.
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
                string memberID;
                string memberName;
                string cardNo;
                string mobileNo;

                SMSSendItemInfo newEntity;

                foreach (DataRow dr in dateTable_Members.Rows)
                {
                    memberID = dr["MemberID"].ToString();
                    memberName = dr["Member_Name"].ToString();
                    cardNo = dr["CardNo"].ToString();
                    mobileNo = dr["MobileNo"].ToString();

                    newEntity = new SMSSendItemInfo();
                    newEntity.MasterID = masterid;
                    newEntity.CardNo = cardNo;
                    newEntity.MemberID = memberID;
                    newEntity.Name = memberName;
                    newEntity.MobileNo = mobileNo;
                    // Compared without regard to case: "smscat" gives status "3", and any other
                    // interface gives "9".
                    if (entity.SMS_Interface_ID.ToLower() == "smscat")
                    {
                        newEntity.Send_Status = "3";
                    }
                    else
                    {
                        newEntity.Send_Status = "9";
                    }
                    newEntity.Planning_Send_Date = entity.Planning_Send_Date;
                    newEntity.SMS_Content = entity.SMS_Content;


                    // Placeholders are filled per member from the copied master content, so each
                    // recipient gets their own name.
                    newEntity.SMS_Content = newEntity.SMS_Content.Replace("{MemberName}", memberName);
                    newEntity.SMS_Content = newEntity.SMS_Content.Replace("{CompanyName}", companyShortName);
                    newEntity.SMS_Content = newEntity.SMS_Content.Replace("{ShopName}", shopName);




                    // A failing item only records its message and the loop goes on. The call still
                    // succeeds if at least one item was stored, and that message is then not
                    // shown.
                    try
                    {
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

                // Fails only when no item was stored. errorInfo then holds the last exception
                // message, or stays empty if AddItem only returned false.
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
            // Only reached after at least one item was stored; Contains keeps each mobile number
            // once.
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
            // Replaces any list stored earlier under this session key with this request's numbers.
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
            // Uses the system-configured interface rather than the posted hfSMSInterfaceID, so the
            // signature follows the configuration.
            string interfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
            SMSInterfaceInfo tempEntity = new SMSInterface().GetEntity(interfaceID);
            if (!string.IsNullOrEmpty(tempEntity.Signature))
            {
                // Position "1" puts the signature in front and "2" puts it at the end. An empty
                // signature or any other position leaves the text unchanged.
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
