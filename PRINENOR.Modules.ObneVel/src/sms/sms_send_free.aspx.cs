/*
 * Handles the free-form SMS page, where the recipients are typed mobile numbers rather than
 * members. A plain first GET fills the send-reason dropdown. A request with act=add checks the
 * software level, validates the posted form, and splits the txtMobileNo value on '|' into a
 * one-column recipient table. It then writes one SMSSend master record, followed by one item per
 * number linked to the master's generated ID. The master insert must finish before the items,
 * since each item needs that ID.
 */
using System;
using System.Data;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using static PRINENOR.FX.Core.SystemInfo;

using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class sms_send_free : BasePage_Edit
    {
        /// <summary>
        /// Rebuilt by each Add call, and holds the master record.
        /// </summary>
        public SMSSendInfo entity;
        private SMSSend smsSend = new SMSSend();
        
        #region "Page_Load(object sender, EventArgs e)"
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            // Without act the request is a normal page view; with it, the request is an AJAX call
            // whose result goes back through ResponseOk or ResponseError.
            if (!string.IsNullOrEmpty(act))
            {
                #region "AJAX 参数送入执行操作"
                act = act.ToLower();
                bool isOK = false;
                string retMsg = null;
                #region "分类执行"
                switch (act)
                {
                    case "add":
                        #region "执行操作"
                        isOK = this.Add(out retMsg);
                        #endregion
                        break;
                }
                #endregion

                #region "输出回调结果"
                // Any act other than 'add' leaves isOK false and retMsg null.
                if (isOK)
                {
                    //输出结果
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        retMsg = "未知的参数值：act=" + act;
                    }
                    //输出错误信息
                    this.ResponseError(retMsg);
                }
                #endregion
                #endregion
            }
            else
            {
                #region "非AJAX执行的运行"
                // Setup runs only on the first GET, so posted selections survive postbacks.
                if (!Page.IsPostBack)
                {
                    // Set only on the first GET; this file does not read it back.
                    Session["SMS_MEMBERIDSTRING"] = "SMS_MEMBERIDSTRING";//设置与短信有关的会员ID

                    #region "绑定发送事由 - 发送事由"
                    Core.Business.SMS.SMSSendReason sendReasonObj = new Core.Business.SMS.SMSSendReason();
                    // All reasons, ordered by Reason_Code. The dropdown posts Reason_Code as
                    // ddlSendReason, which Add requires to be non-empty.
                    System.Data.DataTable reasonDt = sendReasonObj.GetDataList("", "Reason_Code ASC");

                    ddlSendReason.DataSource = reasonDt;
                    ddlSendReason.DataTextField = "Reason_Name";
                    ddlSendReason.DataValueField = "Reason_Code";
                    ddlSendReason.DataBind();
                    #endregion
                }
                #endregion
            }
        }
        #endregion

        #region "执行添加 private bool Add(out string errorInfo)"
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            #region "设置errorInfo变量"
            // Levels '1' and '2' are refused before any form value is read, with
            // GetSoftFunctionLimitNoteMsg building the text from the level name.
            if (SoftInfo.SoftLevel == "1" ||
                SoftInfo.SoftLevel == "2")
            {
                #region "拼写错误信息"
                errorInfo = GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);
                #endregion

                return false;
            }
            #endregion

            entity = new SMSSendInfo();
            DataTable receiveDt = null;
            SMSSendHelper smsHelper = new SMSSendHelper();
            string sessionID = Session.SessionID;

            #region "初始检查及准备"
            try
            {
                #region "变量赋值及控件状态判断"
                // Encoded before the emptiness check; the encoded text is what the record and any
                // template store.
                string content = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                string sendReason = Request.Form["ddlSendReason"];
                string saveTemplate = Request.Form["ckbSaveTemplate"];
                string sendOption = Request.Form["rbnSendOption"];
                string planingSendDate = null;
                // A planned time is read only for option '2'; otherwise Planning_Send_Date is set
                // to the current time further down.
                if (sendOption == "2")
                {
                    planingSendDate = Request.Form["txtPlanningSendDate"];
                }
                #endregion

                #region "非空检验"
                if (string.IsNullOrEmpty(sendReason))
                {
                    errorInfo = "01|[发送目的]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(content))
                {
                    errorInfo = "01|[短信内容]该项不能为空!";
                    return false;
                }
                #endregion

                #region "日期合法检验"
                if (sendOption == "2")
                {
                    if (string.IsNullOrEmpty(planingSendDate))
                    {
                        errorInfo = "01|如果为定时发送，则必须指定发送时间!";
                        return false;
                    }

                    try
                    {
                        // Parsed here only to turn a bad format into its own message; the later
                        // parse and Convert.ToDateTime read the same validated string.
                        DateTime.Parse(planingSendDate);
                    }
                    catch
                    {
                        errorInfo = "01|定时发送时间格式不正确!";
                        return false;
                    }

                    // Times earlier than now are refused; a time equal to now passes.
                    if (DateTime.Parse(planingSendDate) < DateTime.Now)
                    {
                        errorInfo = "01|定时发送时间必须晚于当前时间!";
                        return false;
                    }
                }
                #endregion

                #region "发送对象"
                // The numbers arrive as one '|'-separated string. Only an entirely empty value is
                // rejected; the format of each number is not checked.
                string mobileNoString = Request.Form["txtMobileNo"];

                if (string.IsNullOrEmpty(mobileNoString))
                {
                    errorInfo = "01|手机号不能为空!";
                    return false;
                }
                #endregion

                #region "形成发送对象列表"
                receiveDt = new DataTable();
                receiveDt.Columns.Add("MobileNo");
                // Split keeps empty pieces, so e.g. '111|222|' yields three entries, the last one
                // empty, and each becomes a recipient. Duplicates are not removed.
                string[] mobileNoStringList = mobileNoString.Split('|');
                DataRow row1;
                foreach (string phoneNumber in mobileNoStringList)
                {
                    row1 = receiveDt.NewRow();
                    row1["MobileNo"] = phoneNumber;
                    // Each piece is added as a one-value row in the MobileNo column.
                    receiveDt.Rows.Add(phoneNumber);
                }
                #endregion

                #region "添加主记录"

                entity.Shop_Code = this.ShopCode;
                entity.Shop_Name = this.ShopName;
                entity.Send_Reason = sendReason;
                if (sendOption == "2")
                {
                    entity.Planning_Send_Date = Convert.ToDateTime(planingSendDate); //发送计划时间
                }
                else
                {
                    entity.Planning_Send_Date = DateTime.Now; //发送计划时间
                }
                // '{ShopName}' placeholders are replaced by the current shop's name.
                entity.SMS_Content = content.Replace("{ShopName}", this.ShopName);

                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Operate_Date = DateTime.Now;

                // 检查是否需要保存模板
                //如果需要保存个性模板文件，则先完成模板文件的生成。
                if (saveTemplate != null && saveTemplate.ToUpper() == "ON")
                {
                    // Saved before the master record, so the template remains even if a later step
                    // fails; the save is skipped when a template with the same 20-character title
                    // already exists.
                    SMSTemplate templateObj = new SMSTemplate();
                    SMSTemplateInfo templateInfo = new SMSTemplateInfo();
                    // e.g. a 50-character text gives its first 20 characters as the title.
                    templateInfo.Title = content.Length > 20 ? content.Substring(0, 20) : content;
                    templateInfo.Content = content;
                    templateInfo.Create_Date = DateTime.Now;
                    templateInfo.Operator_Code = this.EmployeeID;
                    templateInfo.Operator_Name = this.EmployeeName;
                    templateInfo.Status = ((int)SMSTemplateStatus.Enabled).ToString("d");
                    templateInfo.Shop_Code = this.ShopCode;
                    templateInfo.Shop_Name = this.ShopName;
                    string tmpErrorInfo = null;
                    if (!templateObj.ExistsByName(templateInfo.Title))
                    {
                        if (!templateObj.Add(templateInfo, out tmpErrorInfo))
                        {
                            errorInfo = "01|另存为模板时发生异常：" + tmpErrorInfo;
                            return false;
                        }
                    }
                }
                #endregion
            }
            catch (Exception Ex)
            {
                // The message is built only for a non-null exception; false is returned either
                // way.
                if (Ex != null)
                {
                    errorInfo = "数据赋值及校验失败：" + Ex.Message;
                }
                return false;
            }
            #endregion

            int newMasterId = 0;

            #region "添加服务单据"
            try
            {
                string tmpErrorInfo = null;
                // The count is the number of split pieces, empty ones included.
                entity.Send_Count = receiveDt.Rows.Count;//待发送数量

                //执行添加
                if (!smsSend.Add(entity, out newMasterId, out tmpErrorInfo))
                {
                    // On a false result the business layer's message is passed through unchanged.
                    errorInfo = tmpErrorInfo;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
            #endregion

            #region "执行添加 - 收件人记录"
            try
            {
                int addCount = 0;
                foreach (DataRow row in receiveDt.Rows)
                {
                    // A typed number has no member behind it, so the member ID, name and card
                    // number are stored as empty strings.
                    string memberId = "";
                    string memberName = "";
                    string cardNo = "";
                    string mobileNo = row["MobileNo"].ToString();

                    SMSSendItemInfo smsSendItemInfo = new SMSSendItemInfo();
                    smsSendItemInfo.MasterID = newMasterId;
                    smsSendItemInfo.CardNo = cardNo;
                    smsSendItemInfo.MemberID = memberId;
                    smsSendItemInfo.Name = memberName;
                    smsSendItemInfo.MobileNo = mobileNo;
                    // Is_Suc starts empty for every item.
                    smsSendItemInfo.Is_Suc = "";

                    try
                    {
                        // A failing item is recorded in errorInfo, and the loop continues with the
                        // next number.
                        if (smsSend.AddItem(smsSendItemInfo))
                        {
                            addCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        errorInfo = ex.Message;
                    }
                }

                // The action succeeds once any item has been added; e.g. three numbers with one
                // failed insert still return true.
                if (addCount == 0)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
            #endregion

            return true;
        }
        #endregion
    }
}
