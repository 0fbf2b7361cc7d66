/*
 * Serves the birthday-greeting SMS page: a plain GET seeds the form, while requests that carry an
 * act query value are handled as AJAX calls. The getmembercount action counts members whose
 * BirthDate falls on the same month and day as the birthdate query value, and writes back the bare
 * number. The add action validates the posted form, selects those same members, stores one SMSSend
 * master record and then one item per member. Both actions normalise the date the same way before
 * they build the month/day filter. The master record's generated ID must exist before any item is
 * added, because each item points to it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using static PRINENOR.FX.Core.SystemInfo;

using PRINENOR.Utils;


namespace PRINENOR.Modules.ObneVel.sms
{
    public partial class member_birthday_greet : BasePage_Edit
    {
        /// <summary>
        /// Built afresh by each Add call and filled step by step; it reaches smsSend.Add only after
        /// validation and the member lookup have succeeded.
        /// </summary>
        public SMSSendInfo entity;
        /// <summary>
        /// One business object serves both the master insert and every item insert within a
        /// request.
        /// </summary>
        private SMSSend smsSend = new SMSSend();
        
        #region "页面加载事件 Page_Load(object sender, EventArgs e)"
        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act marks an AJAX call; without it the request is a normal page view,
            // handled in the else branch below.
            string act = Request.QueryString["act"];            
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that, for example, 'GetMemberCount' and 'getmembercount' reach the
                // same case.
                act = act.ToLower();
                bool isOK = false;
                string retMsg = null;

                // A request that has act but no birthdate query value fails here, because Replace
                // is called on the raw value before any null check.
                string birthDate = Request.QueryString["birthdate"].Replace("-", "|");//对参数值进行特殊变编码处理
                // The filtered value is what both actions receive, and each of them reparses it as
                // a date and reformats it before use.
                birthDate = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["birthdate"]).Replace("|", "-");

                #region "分类执行"
                switch (act)
                {
                    case "add":
                        #region "执行操作"
                        // On success the shared output below sends ResponseOk; on failure retMsg
                        // carries the validation or exception text to ResponseError.
                        isOK = this.Add(birthDate, out retMsg);
                        #endregion
                        break;
                    case "getmembercount":
                        #region "执行操作"
                        int memberCount = 0;
                        // memberCount stays 0 when the call fails, so only the success branch
                        // writes it.
                        isOK = this.GetMemberCount(birthDate, out memberCount, out retMsg);
                        if (isOK)
                        {
                            // The count is written as plain text, e.g. '12', and Response.End then
                            // stops the request, so the shared ok/error output after the switch is
                            // not added to this response.
                            Response.Write(memberCount.ToString());
                            Response.End();
                        }
                        else
                        {
                            #region "输出错误信息 --> ResponseError(retMsg);"
                            //输出错误信息

                            this.ResponseError();
                            // Ends the response here as well, so this branch reports the failure
                            // once and the shared output below does not report it again.
                            Response.End(); 
                            #endregion
                        }
                        #endregion
                        break;
                }
                #endregion

                #region "输出回调结果"
                // Reached by the add action and by any act value that matches no case; for the
                // latter isOK stays false and retMsg stays null.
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
            }
            else
            {
                // Defaults are set only on the first GET, so values the user has changed survive
                // postbacks.
                if (!Page.IsPostBack)
                {
                    // Today's date as yyyy-MM-dd in the invariant culture, which gives the client
                    // a fixed-format value whatever the server culture is.
                    hfTodayValue.Value = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Preselects the rbnBirthDate item whose value is '1'.
                    rbnBirthDate.SelectedValue = "1";
                }
            }
        }
        #endregion

        #region "取得会员列表总数 private bool GetMemberCount(string birthDate, out int memberCount, out string errorInfo)"
        /// <summary>
        /// 取得会员列表总数
        /// </summary>
        /// <param name="memberCount">会员列表总数</param>
        /// <param name="errorInfo">错误信息</param>
        /// <returns></returns>
        private bool GetMemberCount(string birthDate, out int memberCount, out string errorInfo)
        {
            // Both outputs are set first, so every return path, the catch included, leaves them
            // defined.
            memberCount = 0;
            errorInfo = string.Empty;

            try
            {
                // An empty date falls back to DateHelper.NULL_DATE, which then goes through the
                // same parse and filter as any other value.
                if (string.IsNullOrEmpty(birthDate))
                {
                    birthDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                DateTime birthDateValue;
                // TryParse follows the server's current culture; a value it rejects returns false
                // with a message instead of throwing.
                if (!DateTime.TryParse(birthDate, out birthDateValue))
                {
                    errorInfo = "生日日期格式不正确!";
                    return false;
                }
                // Reformatting to invariant yyyy-MM-dd gives the SQL text a single layout, so
                // month(...) and day(...) in the filter read the intended parts whatever form the
                // input took.
                birthDate = birthDateValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

                Member memberObj = new Member();
                // Only month and day are compared, so members born on that month and day in any
                // year match. Add builds the same filter text, so this count agrees with the
                // recipient list it sends to.
                string wheresql = "(month(BirthDate) = month('" + birthDate + "') and day(BirthDate) = day('" + birthDate + "'))";
                // Returns only the number of matching rows, not the rows themselves.
                memberCount = memberObj.GetMemberDataListCnt(wheresql);

                return true;
            }
            catch (Exception e)
            {
                // Any exception becomes a false return carrying its message, and memberCount stays
                // 0.
                errorInfo = e.Message;
                return false;
            }
        }
        #endregion

        #region "执行添加 private bool Add(string birthDate, out string errorInfo)"
        private bool Add(string birthDate, out string errorInfo)
        {
            // Initialised before the level gate, so the out parameter is set on every return path.
            errorInfo = string.Empty;
            #region "设置errorInfo变量"
            // When SoftInfo.SoftLevel is '1' or '2' the action stops before reading the form, with
            // a message that GetSoftFunctionLimitNoteMsg builds from the level name.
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

            #region "初始检查及准备"
            // Everything up to the template save runs in one try, so an exception anywhere in it
            // becomes a false return with a prefixed message.
            try
            {
                #region "变量赋值及控件状态判断"
                // The posted content is HTML-encoded before the emptiness check, and it is stored
                // encoded in both the send record and any template.
                string content = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                // The send reason is not read from the form; it is fixed to the BirthdayGreet enum
                // value, written as a decimal string.
                string sendReason = ((int)Core.Enums.SMSSendReason.BirthdayGreet).ToString("d");
                string saveTemplate = Request.Form["ckbSaveTemplate"];
                string sendOption = Request.Form["rbnSendOption"];
                string planingSendDate = null;
                // The planned time is read only when rbnSendOption is '2'; for any other option it
                // stays null and Planning_Send_Date is set to the current time further down.
                if (sendOption == "2")
                {
                    planingSendDate = Request.Form["txtPlanningSendDate"];
                }
                #endregion

                #region "非空检验"
                if (string.IsNullOrEmpty(sendReason))
                {
                    // Validation messages carry a '01|' prefix, while the exception messages
                    // further down do not.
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
                        // Parsed here only to detect a bad format; catching the failure locally
                        // gives the specific message instead of the general catch below.
                        DateTime.Parse(planingSendDate);
                    }
                    catch
                    {
                        errorInfo = "01|定时发送时间格式不正确!";
                        return false;
                    }

                    // A planned time earlier than now is refused; a time equal to now passes.
                    if (DateTime.Parse(planingSendDate) < DateTime.Now)
                    {
                        errorInfo = "01|定时发送时间必须晚于当前时间!";
                        return false;
                    }
                }
                #endregion

                #region "取得发送对象"
                // Uses the same fallback, parse and invariant reformat as GetMemberCount, so the
                // recipients selected here are the members the count reported.
                if (string.IsNullOrEmpty(birthDate))
                {
                    birthDate = DateHelper.NULL_DATE.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                DateTime birthDateValue;
                if (!DateTime.TryParse(birthDate, out birthDateValue))
                {
                    errorInfo = "01|生日日期格式不正确!";
                    return false;
                }
                birthDate = birthDateValue.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                string wheresql = "(month(BirthDate) = month('" + birthDate + "') and day(BirthDate) = day('" + birthDate + "'))";
                Member memberObj = new Member();
                // Rows come back ordered by MemberID, so the items are inserted in that order.
                receiveDt = memberObj.GetMemberDataList(wheresql, "MemberID ASC");
                // No matching birthday means there is nothing to send, and no master record is
                // written.
                if (receiveDt.Rows.Count == 0)
                {
                    errorInfo = "01|发送对象的数量不能为0!";
                    return false;
                }
                #endregion

                #region "添加主记录"

                entity.Shop_Code = this.ShopCode;
                entity.Shop_Name = this.ShopName;
                entity.Send_Reason = sendReason;
                if (sendOption == "2")
                {
                    // Convert.ToDateTime reads the same string that DateTime.Parse has already
                    // accepted above, so it yields the same value.
                    entity.Planning_Send_Date = Convert.ToDateTime(planingSendDate); //发送计划时间
                }
                else
                {
                    entity.Planning_Send_Date = DateTime.Now; //发送计划时间
                }
                // Every '{ShopName}' placeholder is replaced with the current shop's name before
                // the text is stored.
                entity.SMS_Content = content.Replace("{ShopName}", this.ShopName);

                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Operate_Date = DateTime.Now;

                // 检查是否需要保存模板
                //如果需要保存个性模板文件，则先完成模板文件的生成。
                if (saveTemplate != null && saveTemplate.ToUpper() == "ON")
                {
                    // A checked checkbox posts 'on', which is matched case-insensitively above.
                    // The template is saved before the send record, so it stays saved even if a
                    // later step fails.
                    SMSTemplate templateObj = new SMSTemplate();
                    SMSTemplateInfo templateInfo = new SMSTemplateInfo();
                    // The title is the first 20 characters of the encoded content, e.g. a
                    // 35-character text gives a 20-character title; a shorter text is used whole.
                    templateInfo.Title = content.Length > 20 ? content.Substring(0, 20) : content;
                    templateInfo.Content = content;
                    templateInfo.Create_Date = DateTime.Now;
                    templateInfo.Operator_Code = this.EmployeeID;
                    templateInfo.Operator_Name = this.EmployeeName;
                    templateInfo.Status = ((int)SMSTemplateStatus.Enabled).ToString("d");
                    templateInfo.Shop_Code = this.ShopCode;
                    templateInfo.Shop_Name = this.ShopName;
                    string tmpErrorInfo = null;
                    // A template is added only when no template already has this title; on a match
                    // the save is skipped silently and the send goes on.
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

            // Receives the ID generated for the master record, and each item below points back to
            // it.
            int newMasterId = 0;

            #region "添加服务单据"
            try
            {
                string tmpErrorInfo = null;
                // Send_Count is the number of matched members, set just before the insert; it does
                // not change when some item inserts fail later.
                entity.Send_Count = receiveDt.Rows.Count;//待发送数量

                //执行添加
                if (!smsSend.Add(entity, out newMasterId, out tmpErrorInfo))
                {
                    // A false result passes the business layer's own message through unchanged.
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
                // Each matched member row becomes one item that carries the member's ID, name,
                // card number and mobile number.
                foreach (DataRow row in receiveDt.Rows)
                {
                    string memberId = row["MemberID"].ToString();
                    string memberName = row["Member_Name"].ToString();
                    string cardNo = row["CardNo"].ToString();
                    string mobileNo = row["MobileNo"].ToString();

                    SMSSendItemInfo smsSendItemInfo = new SMSSendItemInfo();
                    smsSendItemInfo.MasterID = newMasterId;
                    smsSendItemInfo.CardNo = cardNo;
                    smsSendItemInfo.MemberID = memberId;
                    smsSendItemInfo.Name = memberName;
                    smsSendItemInfo.MobileNo = mobileNo;
                    // Is_Suc starts empty for every new item.
                    smsSendItemInfo.Is_Suc = "";

                    try
                    {
                        // A failure on one item does not stop the loop: the exception message is
                        // kept in errorInfo and the next member is tried.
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

                // The action succeeds when at least one item was added; e.g. 10 members with 3
                // failed inserts still returns true.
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
