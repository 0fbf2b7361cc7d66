/*
 * Handles the general SMS send page, whose recipients are rows already placed in a temporary send
 * table under the current session ID. A plain first GET fills the send-reason dropdown. A request
 * with act=add validates the posted form, reads that session's temporary rows, writes one SMSSend
 * master record with item rows that point to its ID, and finally clears the session's temporary
 * rows. The rows are read at the start and deleted only after the items are written, so any
 * earlier failure leaves them in place for another attempt.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using static PRINENOR.Modules.ObneVel.Core.Business.Member;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.FX.Core.SystemInfo;
using PRINENOR.FX.Log;
namespace PRINENOR.Modules.ObneVel.sms
{
    /// <summary>
    /// Not declared partial, so the server controls the page uses are declared below as protected
    /// fields whose names match the control IDs.
    /// </summary>
    public class sms_send : BasePage_Edit
    {
        /// <summary>
        /// Rebuilt by each Add call; it becomes the master record once validation and the
        /// temp-table read have succeeded.
        /// </summary>
        public SMSSendInfo entity;
        private SMSSend smsSend = new SMSSend();

        protected HtmlForm Form1;
        protected DropDownList ddlSendReason;
        protected PRINENOR.Controls.TextBox txtContent;
        protected Label lblContentLength;
        protected RadioButtonList rbnSendOption;
        protected PRINENOR.Controls.TextBox txtPlanningSendDate;
        protected CheckBox ckbSaveTemplate;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A non-empty act switches the request to the AJAX handling path.
            string action = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(action))
            {
                action = action.ToLower();
                bool isOk = false;
                string errorInfo = null;
                switch (action)
                {
                    case "add":
                        isOk = this.Add(out errorInfo);
                        break;
                }
                // An act value that matches no case leaves isOk false and errorInfo null, so it
                // reaches ResponseError.
                if (isOk)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(action))
                        errorInfo = "未知的参数值：act=" + action;
                    this.ResponseError(errorInfo);
                }
                // Returning here keeps an AJAX call from running the page setup below.
                return;
            }

            if (!this.Page.IsPostBack)
            {
                // Set only on the first GET; this file does not read it back.
                Session["SMS_MEMBERIDSTRING"] = "SMS_MEMBERIDSTRING";
                // All reasons are loaded unfiltered and ordered by Reason_Code. The dropdown shows
                // Reason_Name and posts Reason_Code as ddlSendReason, which Add reads back.
                DataTable dt = new PRINENOR.Modules.ObneVel.Core.Business.SMS.SMSSendReason().GetDataList("","Reason_Code ASC");
                ddlSendReason.DataSource = dt;
                ddlSendReason.DataTextField = "Reason_Name";
                ddlSendReason.DataValueField = "Reason_Code";
                ddlSendReason.DataBind();
            }
        }

        #region Add

        /// <summary>
        /// 业务逻辑处理
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            #region 用户权限判断
            // Only level '1' is refused here, with a message built inline from the level name.
            if (SoftInfo.SoftLevel == "1")
            {
                errorInfo = SoftInfo.SoftLevelName + "软件不支持该功能，请升级到更高级别的版本！";                
                return false;
            }
            #endregion
            this.entity = new SMSSendInfo();
            DataTable dt = null;
            SMSSendHelper helper = new SMSSendHelper();
            // The session ID keys the temporary recipient rows, both when they are read and when
            // they are deleted at the end.
            string sessionId = this.Session.SessionID;

            // Get data from GUI and validate
            try
            {
                
                // HTML-encoded before the emptiness check, and stored encoded.
                string content = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtContent"]);
                // The reason comes from the posted dropdown value and must be non-empty.
                string sendReasonCode = Request.Form["ddlSendReason"];
                string saveTemplate = Request.Form["ckbSaveTemplate"];
                
                string sendOption = Request.Form["rbnSendOption"];
                string sendDate = null;
                if (sendOption == "2")
                {
                    sendDate = Request.Form["txtPlanningSendDate"];
                }
                if (string.IsNullOrEmpty(sendReasonCode))
                {
                    errorInfo = "01|[发送目的]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(content))
                {
                    errorInfo = "01|[短信内容]该项不能为空!";
                    return false;
                }
                if (sendOption == "2")
                {
                    if (string.IsNullOrEmpty(sendDate))
                    {
                        errorInfo = "01|如果为定时发送，则必须指定发送时间!";
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // Parsed only to catch a bad format locally; the value is parsed again
                            // for the comparison and again for the record.
                            DateTime.Parse(sendDate);
                        }
                        catch
                        {
                            errorInfo = "01|定时发送时间格式不正确!";
                            return false;
                        }
                        // Times before now are rejected; a time equal to now passes.
                        if (DateTime.Parse(sendDate) < DateTime.Now)
                        {
                            errorInfo = "01|定时发送时间必须晚于当前时间!";
                            return false;
                        }
                    }
                }
                string sortExpr = "RID ASC";                
                // Only rows whose Session_ID matches this session are sent, ordered by RID.
                dt = helper.GetDataList("Session_ID='" + sessionId + "'", sortExpr);
                // An empty temporary list stops the action before any record is written.
                if (dt.Rows.Count == 0)
                {
                    errorInfo = "01|发送对象的数量不能为0!";
                    return false;
                }             

                this.entity.Shop_Code = this.ShopCode;
                this.entity.Shop_Name = this.ShopName;
                this.entity.Send_Reason = sendReasonCode;
                if (sendOption == "2")
                {
                    this.entity.Planning_Send_Date = DateTime.Parse(sendDate);
                }
                else
                {
                    this.entity.Planning_Send_Date = DateTime.Now;
                }               
                // Each '{ShopName}' in the text is replaced with the shop's name.
                this.entity.SMS_Content = content.Replace("{ShopName}",this.ShopName);
                this.entity.Operator_Code = EmployeeID;
                this.entity.Operator_Name = EmployeeName;
                this.entity.Operate_Date = DateTime.Now;
                if (saveTemplate != null && saveTemplate.ToUpper() == "ON")
                {
                    SMSTemplate tBil = new SMSTemplate();
                    SMSTemplateInfo tInfo = new SMSTemplateInfo();
                    // The title is the first 20 characters of the encoded content. The template is
                    // saved before the master record, so it remains even if the send fails later.
                    tInfo.Title = content.Length > 20 ? content.Substring(0, 20) : content;
                    tInfo.Content = content;
                    tInfo.Create_Date = DateTime.Now;
                    tInfo.Operator_Code = EmployeeID;
                    tInfo.Operator_Name = EmployeeName;
                    tInfo.Status = ((int)SMSTemplateStatus.Enabled).ToString("d");
                    tInfo.Shop_Code = this.ShopCode;
                    tInfo.Shop_Name = this.ShopName;
                    string templateError=null;
                    //不另存相同名称的模板
                    if (!tBil.ExistsByName(tInfo.Title))
                    {
                        if (!tBil.Add(tInfo, out templateError))
                        {
                            errorInfo = "01|另存为模板时发生异常：" + templateError;
                            return false;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            //Insert master table            
            int masterId=0;
            try
            {
                string strInfo = null;
                // The planned count equals the number of temporary rows read above.
                this.entity.Send_Count = dt.Rows.Count;
                // masterId comes back from the insert and links every item row to this record.
                if (!smsSend.Add(this.entity,out masterId, out strInfo))
                {
                    errorInfo = strInfo;
                    return false;
                }                
            }
            catch (Exception ee)
            {
                errorInfo = "执行添加时发生异常：" + ee.Message;
                return false;
            }

            // Insert sub table
            try
            {
                int itemCount = 0;
                // Each temporary row must have MemberID, Member_Name, CardNo and MobileNo columns;
                // a missing column throws and ends the loop through the outer catch.
                foreach (DataRow dr in dt.Rows)
                {
                    string memberId = dr["MemberID"].ToString();
                    string memberName = dr["Member_Name"].ToString();
                    string cardNo = dr["CardNo"].ToString();
                    string mobileNo = dr["MobileNo"].ToString();
                    SMSSendItemInfo itemInfo = new SMSSendItemInfo();
                    itemInfo.MasterID = masterId;
                    itemInfo.CardNo = cardNo;
                    itemInfo.MemberID = memberId;
                    itemInfo.Name = memberName;
                    itemInfo.MobileNo = mobileNo;
                    itemInfo.Is_Suc = "";                    
                    try
                    {
                        // A failing item is recorded in errorInfo and skipped, and the loop moves
                        // on.
                        if(smsSend.AddItem(itemInfo))
                            itemCount++;
                    }
                    catch(Exception ex) 
                    {
                        errorInfo = ex.Message;
                    }
                }
                // One added item is enough for the action to succeed; e.g. 5 rows with 1 failed
                // insert still returns true.
                if(itemCount==0)
                    return false;
            }
            catch (Exception ee)
            {
                errorInfo = "执行添加时发生异常：" + ee.Message;
                return false;
            }

            
            //删除发送临时表
            try
            {
                // Clearing the session's temporary rows is best-effort: any exception here is
                // swallowed and the action still reports success.
                helper.DeleteSendTempBySessionID(sessionId);
            }
            catch (Exception)
            {                
            }

            return true;


        }
        #endregion
    }
}
