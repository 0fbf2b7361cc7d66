/*
 * Sends renewal reminders by SMS to members whose service cards expire within a chosen date range.
 * On a first load, the page reads the configured SMS interface and copies its ID, name, URLs and
 * send type into hidden fields, which the later add request posts back. A query of
 * act=getobjectcount returns the number of matching cards as plain text. A query of act=add
 * selects the same cards, writes one SMS send master with one item per card, then a notification
 * master with one log row per card, and stores the targeted mobile numbers and the card table in
 * session. Both actions build the selection filter the same way, so the previewed count matches
 * the recipients only while the two filters stay identical.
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
using PRINENOR.Modules.Membershop.Core.Enums.MemberService;
using PRINENOR.Modules.Membershop.Core.Enums.SMS;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.memberservice
{
    /// <summary>
    /// 通过短信通知会员续费页面类。
    /// </summary>
    public partial class serviceexpire_notify_bysms : BasePage_Edit
    {
        #region 变量、属性声明及初始化

        /// <summary>
        /// One instance serves both the SMS master insert and every SMS item insert in Add.
        /// </summary>
        private Core.Business.SMS.SMSSend smsSend = new Core.Business.SMS.SMSSend();
        /// <summary>
        /// Replaced on every Add call; its SMS_Content, interface ID and planned date are reused
        /// for each SMS item and each log row.
        /// </summary>
        public SMSSendInfo entity = null;
        /// <summary>
        /// Filled only on a first, non-postback load, so it stays null during act requests.
        /// </summary>
        public Core.Models.SMS.SMSInterfaceInfo SMSInterfaceInfo;

        #endregion

        #region 页面事件

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool succeeded = false;
                string errorInfo = null;
                // Both actions take the four filter values from the query string, not from posted
                // form fields.
                string expireBeginDate = Request.QueryString["expirebegindate"];
                string expireEndDate = Request.QueryString["expireenddate"];
                string mathOperator = Request.QueryString["mathoperator"];
                string notifyTimes = Request.QueryString["notifytimes"];
                switch (act)
                {
                    case "add":
                        succeeded = Add(expireBeginDate, expireEndDate, mathOperator, notifyTimes, out errorInfo);
                        break;
                    case "getobjectcount":
                        int memberCount = 0;
                        succeeded = GetServiceCardCount(expireBeginDate, expireEndDate, mathOperator, notifyTimes, out memberCount, out errorInfo);
                        if (succeeded)
                        {
                            // The count is written as bare text, and Response.End stops the
                            // request, so the ResponseOk/ResponseError code after the switch never
                            // runs for this action.
                            Response.Write(memberCount.ToString());
                            Response.End();
                        }
                        else
                        {
                            // The error text from GetServiceCardCount is not passed here;
                            // ResponseError is called without it.
                            ResponseError();
                            Response.End();
                        }
                        break;
                }
                if (succeeded)
                {
                    ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                // Reached when Add fails, carrying its message, and also for any act value not
                // handled above, with errorInfo still null.
                ResponseError(errorInfo);
                return;
            }

            if (!Page.IsPostBack)
            {
                // The interface is chosen by system configuration; AddSignature looks it up the
                // same way.
                string interfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                string interfaceName = null;
                string sendPageURL = null;
                string notifyPageURL = null;
                string sendType = null;

                Core.Business.SMS.SMSInterface SMSInterfaceBLL = new Core.Business.SMS.SMSInterface();
                SMSInterfaceInfo = SMSInterfaceBLL.GetEntity(interfaceID);
                sendPageURL = SMSInterfaceInfo.Interface_SendPage_URL;
                notifyPageURL = SMSInterfaceInfo.Interface_NotifyPage_URL;
                interfaceName = SMSInterfaceInfo.Interface_Name;
                sendType = SMSInterfaceInfo.Interface_SendType; //1：同时发送；2：逐条发送

                // Add reads the interface ID, name and send type from these hidden fields through
                // Request.Form on the add request.
                this.hfSMSInterfaceID.Value = interfaceID;
                this.hfSMSInterfaceName.Value = interfaceName;
                this.hfSMSInterfaceSendPageURL.Value = sendPageURL;
                this.hfSMSInterfaceNotifyPageURL.Value = notifyPageURL;
                this.hfSMSInterfaceSendType.Value = sendType;
                this.hfTemplateKey.Value = "SERVICEEXPIRE_NOTIFICATION_MSG";
            }
        }

        #endregion

        #region 自定义函数

        #region GetServiceCardCount

        private bool GetServiceCardCount(
            string expireBeginDate,
            string expireEndDate,
            string mathOperator,
            string notifyTimes,
            out int memberCount,
            out string errorInfo)
        {
            memberCount = 0;
            errorInfo = string.Empty;

            try
            {
                // Only an empty value falls back to NULL_DATE; a non-empty value that is not a
                // date passes this test, makes DateTime.Parse throw, and the catch turns that into
                // a false result.
                if (string.IsNullOrEmpty(expireBeginDate) && !DataValidator.IsDateTime(expireBeginDate))
                {
                    expireBeginDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                // Reformatting to yyyy-MM-dd with the invariant culture drops any time part, so
                // the value works as a plain date string in the filter.
                expireBeginDate = DateTime.Parse(expireBeginDate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                if (string.IsNullOrEmpty(expireEndDate) && !DataValidator.IsDateTime(expireEndDate))
                {
                    expireEndDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                DateTime expireDate_toCompare = DateTime.Parse(expireEndDate);
                // The end is moved forward one day and compared with "<", so the whole chosen end
                // day counts: an end of the 15th becomes "< the 16th", which includes cards ending
                // at any time on the 15th.
                expireEndDate = expireDate_toCompare.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                Core.Business.MemberService.ProductService productServiceBLL = new Core.Business.MemberService.ProductService();
                // Counts only Normal cards whose owners intend to renew or are unsure; this text
                // must match the filter in Add for the count to match the send.
                string filterText =
                    "Status='" + ProductService.Status.Normal.ToString("d") + "'"
                  + " AND (Renew_Intention='" + ProductService.RenewIntention.Renew.ToString("d") + "'"
                  + " OR Renew_Intention='" + ProductService.RenewIntention.NotSure.ToString("d") + "')"
                  + " AND Service_EndDate>='" + expireBeginDate + "'"
                  + " AND Service_EndDate<'" + expireEndDate + "'";
                // The notify-times condition is added only when an operator is given; notifyTimes
                // on its own is ignored.
                if (!string.IsNullOrEmpty(mathOperator))
                {
                    filterText += BuildNotifyTimesFilter(mathOperator, notifyTimes);
                }
                memberCount = productServiceBLL.GetDataListCnt(filterText);

                return true;
            }
            catch (Exception ex)
            {
                // The raw exception message is set here, but Page_Load does not pass it on for
                // this action.
                errorInfo = ex.Message;
                return false;
            }
        }

        #endregion

        #region BuildNotifyTimesFilter

        /// <summary>
        /// Builds the Last_Notify_Times condition from raw query values by accepting one of seven
        /// comparison operators and an integer count, so no other request text enters the filter;
        /// for example, " &gt;= " with "2" becomes " AND Last_Notify_Times&gt;=2".
        /// </summary>
        private static string BuildNotifyTimesFilter(string mathOperator, string notifyTimes)
        {
            string[] allowedOperators = { "=", "<", ">", "<=", ">=", "<>", "!=" };
            string op = mathOperator.Trim();
            int times;
            if (Array.IndexOf(allowedOperators, op) < 0 || !int.TryParse(notifyTimes, out times))
            {
                // Both callers catch this and return false, so a bad operator or count stops both
                // the count and the send.
                throw new ArgumentException("无效的通知次数条件!");
            }
            return " AND Last_Notify_Times" + op + times.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion

        #region Add

        private bool Add(
            string expireBeginDate,
            string expireEndDate,
            string mathOperator,
            string notifyTimes,
            out string errorInfo)
        {
            errorInfo = string.Empty;

            // A fresh send entity is created on each call; the public field then keeps this call's
            // data.
            entity = new Core.Models.SMS.SMSSendInfo();

            Core.Business.MemberService.ProductServiceSMSNotifyMaster serviceNotifyMasterBLL = new Core.Business.MemberService.ProductServiceSMSNotifyMaster();
            Core.Business.MemberService.ProductServiceNotifyLog serviceNotifyLogBLL = new Core.Business.MemberService.ProductServiceNotifyLog();
            // Notification master record that is filled during validation but written only after
            // at least one SMS item has been stored.
            ProductServiceSMSNotifyMasterInfo serviceSMSNotifyMasterInfo = new ProductServiceSMSNotifyMasterInfo();

            DataTable dt = null;
            new Core.Business.SMS.SMSSendHelper();
            string company_short_name = this.CompanyShortName;
            string shop_name = this.ShopName;

            try
            {
                string smsInterfaceID = Request.Form["hfSMSInterfaceID"];
                string smsInterfaceName = Request.Form["hfSMSInterfaceName"];
                string smsInterfaceSendType = Request.Form["hfSMSInterfaceSendType"];

                // The text is HTML-encoded here, so the saved template, the SMS text and the log
                // content all hold the encoded form.
                string memo = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                string sendReason = SMSSendReason.ServiceExpireNotify.ToString("d");
                string saveTemplate = Request.Form["ckbSaveTemplate"];
                // "2" means a scheduled send; any other value sends now and never reads
                // txtPlanningSendDate.
                string rbnSendOption = Request.Form["rbnSendOption"];
                string planningSendDate = null;

                if (rbnSendOption == "2")
                {
                    planningSendDate = Request.Form["txtPlanningSendDate"];
                }

                if (string.IsNullOrEmpty(sendReason))
                {
                    errorInfo = "01|[发送目的]该项不能为空!";
                    return false;
                }

                // Content and schedule checks apply only to send type "1"; with another send type
                // an empty message is accepted, and a bad scheduled date is caught only when
                // Planning_Send_Date is parsed.
                if (smsInterfaceSendType == "1")
                {
                    if (string.IsNullOrEmpty(memo))
                    {
                        errorInfo = "01|[短信内容]该项不能为空!";
                        return false;
                    }
                    if (rbnSendOption == "2")
                    {
                        if (string.IsNullOrEmpty(planningSendDate))
                        {
                            errorInfo = "01|如果为定时发送，则必须指定发送时间!";
                            return false;
                        }
                        try
                        {
                            // Parses once only to validate; the same string is parsed again for
                            // the comparison and for the entity.
                            DateTime.Parse(planningSendDate);
                        }
                        catch
                        {
                            errorInfo = "01|定时发送时间格式不正确!";
                            return false;
                        }
                        // For send type "1", a scheduled time that has already passed is rejected.
                        if (DateTime.Parse(planningSendDate) < DateTime.Now)
                        {
                            errorInfo = "01|定时发送时间必须晚于当前时间!";
                            return false;
                        }
                    }
                }

                // Uses the same date normalization as GetServiceCardCount, so both actions select
                // the same cards for the same query values.
                if (string.IsNullOrEmpty(expireBeginDate) && !DataValidator.IsDateTime(expireBeginDate))
                {
                    expireBeginDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                expireBeginDate = DateTime.Parse(expireBeginDate).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                if (string.IsNullOrEmpty(expireEndDate) && !DataValidator.IsDateTime(expireEndDate))
                {
                    expireEndDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                }
                DateTime expireDate_toCompare = DateTime.Parse(expireEndDate);
                expireEndDate = expireDate_toCompare.AddDays(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                string filterText =
                     "Status='" + ProductService.Status.Normal.ToString("d") + "'"
                   + " AND (Renew_Intention='" + ProductService.RenewIntention.Renew.ToString("d") + "'"
                   + " OR Renew_Intention='" + ProductService.RenewIntention.NotSure.ToString("d") + "')"
                   + " AND Service_EndDate>='" + expireBeginDate + "'"
                   + " AND Service_EndDate<'" + expireEndDate + "'";
                if (!string.IsNullOrEmpty(mathOperator))
                {
                    filterText += BuildNotifyTimesFilter(mathOperator, notifyTimes);
                }

                Core.Business.MemberService.ProductService productServiceBLL = new Core.Business.MemberService.ProductService();
                // Rows come back in RID order, which sets the order of the SMS items, the log rows
                // and the session mobile list.
                dt = productServiceBLL.GetDataList(filterText, "RID ASC");
                // If no card matches, the send stops before any template, SMS or notification
                // record is written.
                if (dt.Rows.Count == 0)
                {
                    errorInfo = "01|发送对象的数量不能为0!";
                    return false;
                }

                //获取“发送对象”--“结束”
                //=========================================================

                string content_template = memo;
                // content_template keeps the text without a signature for the template, while memo
                // gains the signature and is used for the SMS, the notification master and the log
                // content.
                this.AddSignature(ref memo);

                entity.Shop_Code = ShopCode;
                entity.Shop_Name = ShopName;
                entity.Send_Reason = sendReason;
                if (rbnSendOption == "2")
                {
                    // Reached only with send option "2"; for a send type other than "1" this is
                    // the first parse of the date, and a bad value throws into the catch below.
                    entity.Planning_Send_Date = DateTime.Parse(planningSendDate);
                }
                else
                {
                    entity.Planning_Send_Date = DateTime.Now;
                }
                entity.SMS_Content = memo;
                entity.SMS_Interface_ID = smsInterfaceID;
                entity.SMS_Interface_Name = smsInterfaceName;
                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Operate_Date = DateTime.Now;

                serviceSMSNotifyMasterInfo.Shop_Code = ShopCode;
                serviceSMSNotifyMasterInfo.Shop_Name = ShopName;
                serviceSMSNotifyMasterInfo.SMS_Interface_ID = smsInterfaceID;
                serviceSMSNotifyMasterInfo.SMS_Interface_Name = smsInterfaceName;
                serviceSMSNotifyMasterInfo.Notify_Count = dt.Rows.Count;
                serviceSMSNotifyMasterInfo.ServiceExpire_BeginDate = DateTime.Parse(expireBeginDate);
                // This stores the day after the chosen end, because expireEndDate was already
                // moved forward one day for the filter.
                serviceSMSNotifyMasterInfo.ServiceExpire_EndDate = DateTime.Parse(expireEndDate);
                serviceSMSNotifyMasterInfo.Notify_Content = memo;
                serviceSMSNotifyMasterInfo.Operator_Code = this.EmployeeID;
                serviceSMSNotifyMasterInfo.Operator_Name = this.EmployeeName;
                serviceSMSNotifyMasterInfo.Notify_Date = DateTime.Now;

                //如果选择“另存为短信模板”，那么执行另存为
                if (saveTemplate != null && saveTemplate.ToUpper() == "ON")
                {
                    Core.Business.SMS.SMSTemplate smsTemplateBLL = new Core.Business.SMS.SMSTemplate();
                    Core.Models.SMS.SMSTemplateInfo smsTemplateInfo = new Core.Models.SMS.SMSTemplateInfo();

                    // The title is the first 20 characters of the signed text, so a prefix
                    // signature puts 【signature】 at the start of the title, while Content stores
                    // the unsigned template.
                    smsTemplateInfo.Title = memo.Length > 20 ? memo.Substring(0, 20) : memo;
                    smsTemplateInfo.Content = content_template;
                    smsTemplateInfo.Create_Date = DateTime.Now;
                    smsTemplateInfo.Operator_Code = this.EmployeeID;
                    smsTemplateInfo.Operator_Name = this.EmployeeName;
                    smsTemplateInfo.Status = Core.Enums.SMS.SMSTemplateStatus.Enabled.ToString("d");
                    smsTemplateInfo.Shop_Code = ShopCode;
                    smsTemplateInfo.Shop_Name = ShopName;

                    string retErrInfo = null;
                    // A template whose title already exists is skipped without error; only a
                    // failed insert stops the send.
                    if (!smsTemplateBLL.ExistsByName(smsTemplateInfo.Title))
                    {
                        if (!smsTemplateBLL.Add(smsTemplateInfo, out retErrInfo))
                        {
                            errorInfo = "01|另存为模板时发生异常：" + retErrInfo;
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行数据操作--“开始”
            //--------------------------------------------
            //系统短信服务提供商发送--“开始”
            int masterID = 0;
            int notifyLogID = 0;
            try
            {
                string retErrInfo = null;
                // Send_Count is the number of selected rows, including any rows that later fail to
                // be stored as items.
                entity.Send_Count = dt.Rows.Count; 
                // The SMS master is written first because every item needs the masterID it
                // returns.
                bool result = smsSend.Add(entity, out masterID, out retErrInfo);

                if (!result)
                {
                    errorInfo = retErrInfo;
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
                int okCnt = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    string memberID = dr["MemberID"].ToString();
                    string memberName = dr["Name"].ToString();
                    string cardNo = dr["CardNo"].ToString();
                    string mobileNo = dr["MobileNo"].ToString();
                    string itemName = dr["Item_Name"].ToString();
                    string expireDate = DateHelper.GetShortDateString(Convert.ToDateTime(dr["Service_EndDate"]));

                    Core.Models.SMS.SMSSendItemInfo smsSendItemInfo = new Core.Models.SMS.SMSSendItemInfo();
                    smsSendItemInfo.MasterID = masterID;
                    smsSendItemInfo.CardNo = cardNo;
                    smsSendItemInfo.MemberID = memberID;
                    smsSendItemInfo.Name = memberName;
                    smsSendItemInfo.MobileNo = mobileNo;
                    // The status depends only on whether the interface ID equals "smscat",
                    // compared without regard to case.
                    if (entity.SMS_Interface_ID.ToLower() == "smscat")
                    {
                        smsSendItemInfo.Send_Status = "3";
                    }
                    else
                    {
                        smsSendItemInfo.Send_Status = "9";
                    }
                    smsSendItemInfo.Planning_Send_Date = entity.Planning_Send_Date;
                    smsSendItemInfo.SMS_Content = entity.SMS_Content;
                    // Placeholders are replaced per row, for example ${MemberName} becomes that
                    // row's Name; any other ${...} text stays as written.
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("${MemberName}", memberName);
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("${ProductName}", itemName);
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("${ExpireDate}", expireDate);
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("${CompanyName}", company_short_name);
                    smsSendItemInfo.SMS_Content = smsSendItemInfo.SMS_Content.Replace("${ShopName}", shop_name);

                    try
                    {
                        // A failed item is left out of the count and its exception message is kept
                        // in errorInfo, and the loop continues with the next row.
                        if (smsSend.AddItem(smsSendItemInfo))
                        {
                            okCnt++;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = ex.Message;
                    }
                }

                // Only a total failure stops here, and the SMS master already written stays in
                // place; with at least one item stored the method continues, and the item errors
                // are not reported because Page_Load answers success with ResponseOk.
                if (okCnt == 0)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            //系统短信服务提供商发送--“结束”
            //--------------------------------------------


            //通知记录接口(添加通知Master)--“开始”
            //--------------------------------------------
            try
            {
                string retErrInfo = null;

                // Written only after at least one SMS item is stored; the notifyLogID it returns
                // links every log row below.
                if (!serviceNotifyMasterBLL.Add(serviceSMSNotifyMasterInfo, out notifyLogID, out retErrInfo))
                {
                    errorInfo = retErrInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行“通知”添加时发生异常：" + ex.Message;
                return false;
            }

            //通知记录接口（添加明细）--“开始”
            try
            {
                int okCnt = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    int productServiceID = Convert.ToInt32(dr["RID"]);
                    string memberID = dr["MemberID"].ToString();
                    string memberName = dr["Name"].ToString();
                    string cardNo = dr["CardNo"].ToString();
                    string mobileNo = dr["MobileNo"].ToString();
                    string itemCode = dr["Item_Code"].ToString();
                    string itemName = dr["Item_Name"].ToString();
                    string itemUID = dr["UID"].ToString();
                    decimal itemCharges = Convert.ToDecimal(dr["Charges"]);
                    // Reads the same per-row data as the SMS loop, plus the RID, item code, UID
                    // and charges for the log.
                    DateTime serviceEndDate = Convert.ToDateTime(dr["Service_EndDate"]);

                    Core.Models.MemberService.ProductServiceNotifyLogInfo productServiceNotifyLogInfo = new Core.Models.MemberService.ProductServiceNotifyLogInfo();

                    productServiceNotifyLogInfo.Shop_Code = ShopCode;
                    productServiceNotifyLogInfo.Shop_Name = ShopName;
                    productServiceNotifyLogInfo.SMSNotify_LogID = notifyLogID;
                    productServiceNotifyLogInfo.ProductService_ID = productServiceID;
                    productServiceNotifyLogInfo.CardNo = cardNo;
                    productServiceNotifyLogInfo.MemberID = memberID;
                    productServiceNotifyLogInfo.Name = memberName;
                    productServiceNotifyLogInfo.MobileNo = mobileNo;
                    productServiceNotifyLogInfo.Item_Code = itemCode;
                    productServiceNotifyLogInfo.Item_Name = itemName;
                    productServiceNotifyLogInfo.Item_Charges = itemCharges;
                    productServiceNotifyLogInfo.Service_EndDate = serviceEndDate;
                    productServiceNotifyLogInfo.Item_UID = itemUID;

                    productServiceNotifyLogInfo.Notify_Content = "";
                    // Built from the signed SMS text with the same replacements as the SMS item,
                    // so each log row records the text that member was sent.
                    productServiceNotifyLogInfo.Notify_Content = entity.SMS_Content;
                    productServiceNotifyLogInfo.Notify_Content = productServiceNotifyLogInfo.Notify_Content.Replace("${MemberName}", memberName);
                    productServiceNotifyLogInfo.Notify_Content = productServiceNotifyLogInfo.Notify_Content.Replace("${ProductName}", itemName);
                    productServiceNotifyLogInfo.Notify_Content = productServiceNotifyLogInfo.Notify_Content.Replace("${ExpireDate}", DateHelper.GetShortDateString(serviceEndDate));
                    productServiceNotifyLogInfo.Notify_Content = productServiceNotifyLogInfo.Notify_Content.Replace("${CompanyName}", company_short_name);
                    productServiceNotifyLogInfo.Notify_Content = productServiceNotifyLogInfo.Notify_Content.Replace("${ShopName}", shop_name);

                    // Operator and time are copied from the notification master, so all log rows
                    // share one timestamp.
                    productServiceNotifyLogInfo.Operator_Code = serviceSMSNotifyMasterInfo.Operator_Code;
                    productServiceNotifyLogInfo.Operator_Name = serviceSMSNotifyMasterInfo.Operator_Name;
                    productServiceNotifyLogInfo.Notify_Date = serviceSMSNotifyMasterInfo.Notify_Date;
                    productServiceNotifyLogInfo.Notify_Way = "短信";
                    productServiceNotifyLogInfo.Customer_Intention = "";
                    productServiceNotifyLogInfo.Remark = "";

                    try
                    {
                        string retErrInfo = null;
                        bool result = serviceNotifyLogBLL.Add(productServiceNotifyLogInfo, out retErrInfo);

                        if (result)
                        {
                            okCnt++;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = ex.Message;
                    }
                }

                // As with the SMS items, only the case where no log row is stored counts as a
                // failure.
                if (okCnt == 0)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行“通知明细”添加时发生异常：" + ex.Message;
                return false;
            }
            //通知记录接口(添加通知Master)--“结束”
            //--------------------------------------------
            //执行数据操作--“结束”

            List<string> mobileNos = new List<string>();
            // Collects distinct numbers in first-seen order: a member with two matching cards gets
            // two SMS items but appears once in this list.
            foreach (DataRow dr in dt.Rows)
            {
                string mobileNo = dr["MobileNo"].ToString();
                if (!mobileNos.Contains(mobileNo))
                {
                    mobileNos.Add(mobileNo);
                }
            }
            // Both session values are overwritten on every successful send.
            this.Session["SMS_TAKEDMOBILENOS"] = mobileNos;

            this.Session["SMS_TAKEDSERVICECARDS"] = dt;

            //返回结果--“结束”
            //=========================================================

            return true;
        }
        #endregion

        #region 签名前缀、后缀

        private void AddSignature(ref string msgContent)
        {
            // The interface is taken from configuration rather than from the posted
            // hfSMSInterfaceID, so the signature follows the configured interface.
            string interfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;

            Core.Business.SMS.SMSInterface SMSInterfaceBLL = new Core.Business.SMS.SMSInterface();
            Core.Models.SMS.SMSInterfaceInfo SMSInterfaceInfo = SMSInterfaceBLL.GetEntity(interfaceID);

            if (!string.IsNullOrEmpty(SMSInterfaceInfo.Signature))
            {
                // Position "1" puts 【signature】 in front and "2" puts it at the end; any other
                // position, or an empty signature, leaves the text unchanged.
                if (SMSInterfaceInfo.Signature_Position == "1")
                {
                    msgContent = "【" + SMSInterfaceInfo.Signature + "】" + msgContent;
                }
                else if (SMSInterfaceInfo.Signature_Position == "2")
                {
                    msgContent = msgContent + "【" + SMSInterfaceInfo.Signature + "】";
                }
            }
        }

        #endregion

        #endregion
    }
}
