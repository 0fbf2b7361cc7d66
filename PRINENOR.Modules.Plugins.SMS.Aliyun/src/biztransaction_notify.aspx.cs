/*
 * Given "biztype" and "bizno" in the query string, loads a business record, sends an SMS built
 * from a template with its values, and records the sent text as a member notification. Page_Load
 * first loads the settings and the SMS interface details into fields, then calls one handler. Each
 * handler returns quietly if its record is missing. Otherwise it sets mobileNos, takes the
 * template id and text from GetTemplateInfo, builds paramList, sends it as JSON, fills the ${Key}
 * placeholders in the text, signs it and calls BizTransactionNotify. The send result is not
 * checked, so recording goes ahead either way.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using System.Collections.Generic;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun
{
    /// <summary>
    /// BasePage supplies SystemConfig, ShopCode, ShopName, EmployeeID and EmployeeName. The page
    /// reads them through base when it looks up the interface and when it records each notice.
    /// </summary>
    public class biztransaction_notify : Modules.Membershop.WebBase.BasePage
    {
        /// <summary>
        /// Passed unchanged to every BizTransactionNotify call on this page and never reassigned
        /// here, so every notice is recorded with the same status.
        /// </summary>
        string SendStatus = "9";
        /// <summary>
        /// The fields from here down hold the state of a single request. Page_Load runs at most one
        /// handler, and that handler sets the recipient, template id and parameter list before
        /// sending.
        /// </summary>
        string mobileNos;
        /// <summary>
        /// Each handler branch assigns a new list here before use, and the same list feeds both the
        /// send and the local placeholder replacement.
        /// </summary>
        List<string> paramList;
        /// <summary>
        /// Filled through GetTemplateInfo's out parameter and passed to SendSMS as the template the
        /// service should use.
        /// </summary>
        string templateID;
        /// <summary>
        /// Set in Page_Load before any handler runs. AddSignature reads its Signature for the
        /// stored copy of every message.
        /// </summary>
        SettingInfo settingInfo;
        /// <summary>
        /// Taken from SystemConfig.BizConfigInfo rather than fixed in this page, and passed with
        /// every recorded notice.
        /// </summary>
        string SMSInterfaceID;
        /// <summary>
        /// Filled from the interface record before dispatch, and stored alongside the id on each
        /// notice.
        /// </summary>
        string SMSInterfaceName;
        /// <summary>
        /// Entry point. The query string "biztype" picks the notice kind, and "bizno" holds the
        /// business number, log id or template key that the chosen handler looks up. An
        /// unrecognised or missing biztype matches no case and returns an empty response.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A null type matches no case in the switch below, so nothing is sent or written.
            string type = Request.QueryString["biztype"];
            // May be null or empty. The handlers either parse it with Int32.Parse or look it up as
            // a business number, and any failure there is caught by the outer catch below.
            string bizno = Request.QueryString["bizno"];
            try
            {
                //取得系统配置信息
                string cache_config = "SMS_INTERFACE_ALIYUN_CONFIGINFO";
                // The settings are read once and shared through the application cache. The
                // handlers need them for AddSignature, which reads settingInfo.Signature.
                if (System.Web.HttpContext.Current.Cache[cache_config] != null)
                {
                    // The cached SettingInfo is shared by every request, and this page only reads
                    // it.
                    settingInfo = (SettingInfo)System.Web.HttpContext.Current.Cache[cache_config];
                }
                else
                {
                    // With the using directives in this file, Setting here is the Business class,
                    // not the DataAccess class of the same name.
                    settingInfo = new Setting().GetEntity();
                    // NoAbsoluteExpiration with a TimeSpan gives a sliding expiry. The cached
                    // settings stay in place as long as some request reads them within 20 minutes,
                    // so a changed signature only shows up after the entry has sat unused that
                    // long.
                    System.Web.HttpContext.Current.Cache.Insert(cache_config, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20));
                }
                //取得短信接口信息
                SMSInterfaceID = base.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                SMSInterfaceName = null;
                // The interface id and name are looked up before dispatch because every handler
                // passes them to BizTransactionNotify to tag the stored record.
                Membershop.Core.Models.SMS.SMSInterfaceInfo smsInterfaceInfo = new Membershop.Core.Business.SMS.SMSInterface().GetEntity(SMSInterfaceID);
                // If the interface lookup returned null, reading Interface_Name would throw, and
                // the outer catch would end the response before any handler ran.
                SMSInterfaceName = smsInterfaceInfo.Interface_Name;

                // Matching is exact and case-sensitive, so "WalletCharge" or "walletcharge "
                // selects no branch and nothing is sent.
                switch (type)
                {
                    //会员操作
                    case "membermanage":
                        // "act" chooses the card-change, level-change, freeze or unfreeze template
                        // inside MemberManage.
                        string itemType = Request.QueryString["act"];
                        // MemberManage receives a member key-info history log id in bizno, not a
                        // business number.
                        MemberManage(bizno, itemType);
                        break;
                    //会员升级
                    case "memberupgrade":
                        // Here bizno is a level-change log id and is parsed as an integer.
                        MemberUpgrade(bizno);
                        break;

                    //钱包充值
                    case "walletcharge":
                        // For this case and the ones that follow, up to giftexchange, bizno is a
                        // business number that the handler looks up on its record.
                        WalletCharge(bizno);
                        break;
                    //钱包提现
                    case "walletwithdraw":
                        WalletWithdraw(bizno);
                        break;

                    //消费充值
                    case "consumecharge":
                        ConsumeCharge(bizno);
                        break;
                    //赠送商品
                    case "donatechargeitem":
                        DonateChargeItem(bizno);
                        break;
                    case "donategift":
                        DonateGift(bizno);
                        break;
                    //赠送积分
                    case "donatepoint":
                        DonatePoint(bizno);
                        break;
                    //赠送代金券
                    case "donatevoucher":
                        DonateVoucher(bizno);
                        break;
                    //兑换赠品
                    case "giftexchange":
                        GiftExchange(bizno);
                        break;

                    //取模板信息
                    case "gettemplateinfo":
                        // This branch answers with JSON instead of sending a message. Here bizno
                        // is used as the template key.
                        try
                        {
                            // bizno is a template key here, for example
                            // "WALLETCHARGE_NOTIFICATION_MSG", one of the keys the handlers below
                            // use.
                            string module_key = bizno;
                            string template_id;
                            string template_value;

                            // Both values come from the template record: the id used by the SMS
                            // service, and the local text with its ${Key} placeholders.
                            GetTemplateInfo(module_key,out template_id,out template_value);
                            // The id and text go into the JSON by plain concatenation, exactly as
                            // they are stored.
                            Response.Write("{\"result_code\":\"ok\",\"result_msg\":\"ok\",\"templateID\":\"" + template_id + "\",\"templateContent\":\"" + template_value + "\"}");
                            // Response.End ends the request by throwing ThreadAbortException.
                            Response.End();
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                        }
                        catch (Exception ex)
                        {
                            // The exception message is returned to the caller in the result_msg
                            // field.
                            Response.Write("{\"result_code\":\"error\",\"result_msg\":\"" + ex.Message + "\"}");
                            // This End throws ThreadAbortException outside the inner try. The
                            // outer catch below therefore receives it and calls Response.End
                            // again.
                            Response.End();
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // Any error in the try ends here. The response closes with no error text, and an
                // SMS already sent before the failure stays sent.
                Response.End();
            }
        }
        /// <summary>
        /// 会员卡变更通知
        /// </summary>
        /// <param name="logID"></param>
        private void MemberManage(string logID, string act)
        {
            // Int32.Parse throws for a null or non-numeric log id, and Page_Load's catch turns
            // that into an empty response.
            BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo logInfo = 
                    BizComponents.Member.API.Member.GetMemberKeyInfoHistoryEntity(Int32.Parse(logID));

            // RID 0 is treated the same as a missing record.
            if (logInfo == null || logInfo.RID == 0)
                return;

            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo;
            // A null member record would make the reads below throw. Nothing has been sent at that
            // point.
            memberInfo = BizComponents.Member.API.Member.GetEntity(logInfo.MemberID);


            string msgContent = "";

            // memberID comes from the log, so the stored notice names the same member the log
            // refers to.
            string memberID = logInfo.MemberID;
            string memberName = memberInfo.MemberName;
            string memberCardNo = memberInfo.CardNo;
            string mobileNo = memberInfo.MobileNo;

            // The send goes to the member's stored mobile number, not to a number taken from the
            // log.
            mobileNos = mobileNo;

            // act is compared exactly. Each branch picks its own template key and builds the
            // parameter list that goes with that template.
            if (act == "changecard")
            {
                #region 变更卡号通知

                // Sets the templateID field and replaces msgContent with the stored template text.
                this.GetTemplateInfo("MEMBER_CHANGECARD_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                // ParseMessageParam later splits each element back into key and value. The key
                // must match a ${Key} placeholder name in the template.
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                // DateHelper formats the log's Operate_Date to the minute, and that is the time
                // shown in the message.
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(logInfo.Operate_Date)));
                // For a card change the new card number comes from the log's New_Value, not from
                // the member record.
                paramList.Add(this.ConvertToJsonElement("NewCardNo", logInfo.New_Value));
                #endregion
            }
            else if (act == "changelevel")
            {
                #region 变更等级通知
                // For a level change, Old_Value and New_Value are used as level names.
                string oldLevelName = logInfo.Old_Value;
                string newLevelName = logInfo.New_Value;

                // The level template takes both names, so one message can show the old and the new
                // level.
                this.GetTemplateInfo("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(logInfo.Operate_Date)));
                paramList.Add(this.ConvertToJsonElement("OldLevelName", oldLevelName));
                paramList.Add(this.ConvertToJsonElement("NewLevelName", newLevelName));
                #endregion
            }
            else if (act == "freeze")
            {
                #region 冻结会员信息通知
                // Freeze notices carry only the member name and the date, and the unfreeze branch
                // below sends the same two values.
                this.GetTemplateInfo("MEMBER_FREEZE_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(logInfo.Operate_Date)));
                #endregion
            }
            else if (act == "unfreeze")
            {
                #region 解冻会员信息通知
                this.GetTemplateInfo("MEMBER_UNFREEZE_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(logInfo.Operate_Date)));
                #endregion
            }

            // The cloud template is sent the parameter object. The stored text below is built from
            // the same paramList, so the record matches the values that were sent.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));


            // Each parameter replaces its ${Key} placeholder in the local copy of the template,
            // which gives the stored text the same wording as the sent message.
            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                // Replace swaps every occurrence. With NewCardNo "8001", "New card ${NewCardNo}"
                // becomes "New card 8001", and a placeholder with no matching element stays in the
                // text as written.
                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            // The signature is added only after substitution, so a placeholder can never land
            // inside it.
            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the notice under the current shop and employee with the time of sending.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 会员升级通知
        /// </summary>
        /// <param name="logID"></param>
        private void MemberUpgrade( string logID)
        {
            // bizno here is a level-change log id and must parse as an integer.
            BizComponents.Member.Entities.Models.MemberLevelChangeLogInfo logInfo =
                BizComponents.Member.API.Member.GetMemberLevelChangedLogEntity(Int32.Parse(logID));

            // A missing log or an RID of 0 ends the handler before anything is sent or recorded.
            if (logInfo == null || logInfo.RID == 0)
                return;

            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo ;
            // The member record supplies the name, card and mobile number. Only MemberID comes
            // from the log.
            memberInfo = BizComponents.Member.API.Member.GetEntity(logInfo.MemberID);
            string msgContent = "";

            string memberID = logInfo.MemberID;
            string memberName = memberInfo.MemberName;
            string memberCardNo = memberInfo.CardNo;
            string mobileNo = memberInfo.MobileNo;
            mobileNos = mobileNo;

            // Only the new level is named, because the upgrade template receives no old level.
            string newLevelName = logInfo.New_Level_Name;
             

            // The upgrade uses its own template key, separate from the changelevel key used in
            // MemberManage.
            this.GetTemplateInfo("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            // The time shown is the log's Change_Date, not the time the notice is sent.
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(logInfo.Change_Date)));
            paramList.Add(this.ConvertToJsonElement("NewLevelName", newLevelName));


            // The send result is ignored. When mobileNos is empty, SendSMS returns false without
            // calling the service, but the notice is still recorded below.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));


            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                // The three elements above fill their placeholders here in the same way as in the
                // other handlers.
                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Recorded with the shared SendStatus, the interface id and name from Page_Load, and
            // the same final argument as every other handler.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        ///  钱包充值通知
        /// </summary>
        /// <param name="bizNo"></param>
        private void WalletCharge(string bizNo)
        {
            //充值单
            WalletChargeInfo chargeInfo = new WalletCharge().GetEntityByBizNo(bizNo);

            // A bill without a BizNo is treated as not found, the same as null, and ends the
            // handler quietly.
            if (chargeInfo == null || string.IsNullOrEmpty(chargeInfo.BizNo))
                return;

            //会员基本信息
            string msgContent = "";

            string memberID = chargeInfo.MemberID;
            // The name, card and mobile number come from the charge bill, while the balance below
            // comes from the member record.
            string memberName = chargeInfo.Name;
            string memberCardNo = chargeInfo.CardNo;
            string mobileNo = chargeInfo.MobileNo;
            string accountBalance = "";
            mobileNos = mobileNo;
            //取会员账户信息
            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
            // The balance is read from the member record when the notice is built, not taken from
            // the bill.
            accountBalance = memberInfo.Account_Balance.ToString("F2");

            // Replaces templateID and msgContent with the wallet top-up template's id and text.
            this.GetTemplateInfo("WALLETCHARGE_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            // The time shown is the bill's Charge_Date, to the minute.
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeInfo.Charge_Date)));
            // Amounts use "F2", two decimal places; for example, 100 is shown as "100.00".
            paramList.Add(this.ConvertToJsonElement("ChargeAmount", chargeInfo.Charge_Amount.ToString("F2")));
            // Pay_Amount and Donate_Amount are shown separately from Charge_Amount, and all three
            // use the same F2 format.
            paramList.Add(this.ConvertToJsonElement("PayAmount", chargeInfo.Pay_Amount.ToString("F2")));
            paramList.Add(this.ConvertToJsonElement("DonateAmount", chargeInfo.Donate_Amount.ToString("F2")));
            // This value was already formatted with F2 when it was read from the member record.
            paramList.Add(this.ConvertToJsonElement("AccountBalance", accountBalance));

            // Sends the six elements as one JSON object, and the result is not checked.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);
                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // The stored notice carries the filled, signed text and the member details taken from
            // the bill.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        ///  钱包提现通知
        /// </summary>
        /// <param name="bizNo"></param>
        private void WalletWithdraw(string bizNo)
        {
            //提现单
            WalletWithdrawInfo withdrawInfo = new WalletWithdraw().GetEntityByBizNo(bizNo);

            // Uses the same not-found rule as the charge bill: a null record or an empty BizNo.
            if (withdrawInfo == null || string.IsNullOrEmpty(withdrawInfo.BizNo))
                return;

            //会员基本信息
            string msgContent = "";

            string memberID = withdrawInfo.MemberID;
            // The withdraw bill holds the member's name in Member_Name rather than Name.
            string memberName = withdrawInfo.Member_Name;
            string memberCardNo = withdrawInfo.CardNo;
            string mobileNo = withdrawInfo.MobileNo;
            string accountBalance = "";
            mobileNos = mobileNo;
            //取会员账户信息
            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
            // As with top-ups, the balance comes from the member record at notice time.
            accountBalance = memberInfo.Account_Balance.ToString("F2");

            // Replaces templateID and msgContent with the withdrawal template's id and text.
            this.GetTemplateInfo("WALLETWITHDRAW_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            // The time shown is the bill's Withdraw_Date, to the minute.
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(withdrawInfo.Withdraw_Date)));
            // A withdrawal of 50, for example, appears as "50.00".
            paramList.Add(this.ConvertToJsonElement("WithdrawAmount", withdrawInfo.Withdraw_Amount.ToString("F2")));
            paramList.Add(this.ConvertToJsonElement("AccountBalance", accountBalance));

            // As with top-ups, the send result is not checked before the notice is recorded.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the withdrawal notice with the same status and interface details as the
            // other handlers.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 消费充值通知：会员充值时消费时发送记录通知短信
        /// </summary>
        /// <param name="bizNo"></param>
        private void ConsumeCharge(string bizNo)
        {
            // Looks up the charge master record by the business number from the query string.
            ChargeMasterInfo chargeMaster = new ChargeMaster().GetEntityByBizNo(bizNo);

            // A null record or empty BizNo ends the handler before any member lookup.
            if (chargeMaster == null || string.IsNullOrEmpty(chargeMaster.BizNo))
                return;

            string msgContent = "";

            string memberID = chargeMaster.MemberID;
            string memberName = chargeMaster.Name;
            string memberCardNo = chargeMaster.CardNo;
            // This mobile number comes from the charge record and becomes the send target.
            string mobileNo = chargeMaster.MobileNo;
            string accountBalance = "";
            string accountPoints = "";
            mobileNos = mobileNo;

            //取会员账户信息
            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
            // The balance and points are read once here and shared by all the branches below.
            // Points are formatted with plain ToString, so they carry no fixed decimals.
            accountBalance = memberInfo.Account_Balance.ToString("F2");
            accountPoints = memberInfo.Account_Points.ToString();


            //钱包扣费
            if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d"))
            {
                // Charge_Biz_Type holds the type as text, so each branch compares it with the
                // enum's integer value rendered by ToString("d"). An enum value of 1, for example,
                // compares as "1".
                this.GetTemplateInfo("CONSUMECHARGE_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date)));
                // Charges is the consumed amount, shown with two decimals.
                paramList.Add(this.ConvertToJsonElement("ConsumeAmount", chargeMaster.Charges.ToString("F2")));
                paramList.Add(this.ConvertToJsonElement("PayTypeName", chargeMaster.PayType_Desc));
                // Donated points use plain ToString, like the point total.
                paramList.Add(this.ConvertToJsonElement("DonatePoints", chargeMaster.Donate_Points.ToString()));
                paramList.Add(this.ConvertToJsonElement("AccountBalance", accountBalance));
                paramList.Add(this.ConvertToJsonElement("AccountPoints", accountPoints));
            }
            //卡余额扣费
            else if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d"))
            {
                //取卡余额
                Membershop.Core.Models.MemberPointCardInfo pointCard = new Membershop.Core.Business.MemberPointCard().GetEntity(chargeMaster.Member_PointCardID);
                // The remaining count shown in this branch is read from the member's point card
                // record, not from the charge bill.
                this.GetTemplateInfo("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date)));
                paramList.Add(this.ConvertToJsonElement("PointCardName", chargeMaster.PointCard_Name));
                // This is the quantity taken from the point card by this charge.
                paramList.Add(this.ConvertToJsonElement("PointCardConsumeQuantity", chargeMaster.PointCard_ConsumeQuantity.ToString()));
                // If no point card record came back, this line would throw before the send, and
                // Page_Load's catch would end the response.
                paramList.Add(this.ConvertToJsonElement("RemanentQuantity", pointCard.PointCard_RemainingCount.ToString()));
                paramList.Add(this.ConvertToJsonElement("DonatePoints", chargeMaster.Donate_Points.ToString()));
                paramList.Add(this.ConvertToJsonElement("AccountPoints", accountPoints));
            }
            //积分扣费
            else if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d"))
            {
                // The points branch sends no amount or pay type, only the donated points, balance
                // and point total.
                this.GetTemplateInfo("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date)));
                paramList.Add(this.ConvertToJsonElement("DonatePoints", chargeMaster.Donate_Points.ToString()));
                paramList.Add(this.ConvertToJsonElement("AccountBalance", accountBalance));
                paramList.Add(this.ConvertToJsonElement("AccountPoints", accountPoints));
            }
            //简易消费
            else if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge).ToString("d"))
            {
                // The simple branch sends the same seven values as the wallet branch but uses its
                // own template key.
                this.GetTemplateInfo("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", out templateID, out msgContent);

                paramList = new List<string>();
                paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
                paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date)));
                paramList.Add(this.ConvertToJsonElement("ConsumeAmount", chargeMaster.Charges.ToString("F2")));
                paramList.Add(this.ConvertToJsonElement("PayTypeName", chargeMaster.PayType_Desc));
                paramList.Add(this.ConvertToJsonElement("DonatePoints", chargeMaster.Donate_Points.ToString()));
                paramList.Add(this.ConvertToJsonElement("AccountBalance", accountBalance));
                paramList.Add(this.ConvertToJsonElement("AccountPoints", accountPoints));
            }


            // Sends whichever template id and list the matching branch set.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                // Fills the placeholders of the chosen branch's template text with that branch's
                // elements.
                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the consumption notice, whichever of the four branches built it.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 赠送商品通知：会员消费充值时赠送商品时发送记录通知短信
        /// </summary>
        /// <param name="bizNo"></param>
        private void DonateChargeItem(string bizNo)
        {
            // One ChargeItemDonate object serves both the header lookup and, below, the item rows.
            Membershop.Core.Business.Sale.ChargeItemDonate chargeItemDonate = new Membershop.Core.Business.Sale.ChargeItemDonate();
            Membershop.Core.Models.Sale.ChargeItemDonateInfo chargeItemDonateInfo = chargeItemDonate.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo ends the handler before the item rows are read.
            if (chargeItemDonateInfo == null || string.IsNullOrEmpty(chargeItemDonateInfo.BizNo))
                return;

            string msgContent = "";

            string memberID = chargeItemDonateInfo.MemberID;
            string memberName = chargeItemDonateInfo.Name;
            string memberCardNo = chargeItemDonateInfo.CardNo;
            string mobileNo = chargeItemDonateInfo.MobileNo;
            // Stays empty when the donation has no item rows, and in that case an empty
            // DonateItemsDesc is sent.
            string donateItemsDesc = "";
            mobileNos = mobileNo;

            //赠送的商品列表
            DataTable donateChargeItems = chargeItemDonate.GetDonateChargeItems(
                chargeItemDonateInfo.RID, "", "i.RID ASC");
            // Rows are read in RID order, and each adds ",Name(Qty)Unit". For example, two rows
            // become ",Tea(2)box,Cup(1)pc".
            foreach (DataRow dr in donateChargeItems.Rows)
            {
                // DBNull values become empty strings through ToString, so a row with no unit gives
                // "Tea(2)".
                string itemName = dr["Item_Name"].ToString();
                string qty = dr["Quantity"].ToString();
                string unit = dr["Unit"].ToString();

                donateItemsDesc += "," + itemName + "(" + qty + ")" + unit;
            }
            // Drops the leading comma, so ",Tea(2)box,Cup(1)pc" becomes "Tea(2)box,Cup(1)pc". With
            // no rows the text stays empty and nothing is removed.
            if (!string.IsNullOrEmpty(donateItemsDesc))
            {
                donateItemsDesc = donateItemsDesc.Remove(0, 1);
            }

            // Replaces templateID and msgContent with the donated-item template's id and text.
            this.GetTemplateInfo("DONATE_CHARGEITEM_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeItemDonateInfo.Operate_Date)));
            // The single joined description fills one ${DonateItemsDesc} placeholder.
            paramList.Add(this.ConvertToJsonElement("DonateItemsDesc", donateItemsDesc));

            // Sends the three elements, and the result is not checked.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the donated-item notice with the shared status and interface details.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 赠送赠品通知：会员积分兑换时消费时发送记录通知短信
        /// </summary>
        /// <param name="bizNo"></param>
        private void DonateGift(string bizNo)
        {
            // The header and the item rows come from the same GiftDonate object.
            Membershop.Core.Business.Sale.GiftDonate giftDonate = new Membershop.Core.Business.Sale.GiftDonate();
            Membershop.Core.Models.Sale.GiftDonateInfo giftDonateInfo = giftDonate.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo ends the handler before any rows are read.
            if (giftDonateInfo == null || string.IsNullOrEmpty(giftDonateInfo.BizNo))
                return;

            string msgContent = "";

            string memberID = giftDonateInfo.MemberID;
            string memberName = giftDonateInfo.Name;
            string memberCardNo = giftDonateInfo.CardNo;
            string mobileNo = giftDonateInfo.MobileNo;
            string donateItemsDesc = "";
            mobileNos = mobileNo;

            //赠送的商品列表
            DataTable donateGiftItems = giftDonate.GetDonateGiftItems(
                giftDonateInfo.RID, "", "i.RID ASC");
            // The list is built the same way as for donated charge items: comma-joined
            // "Name(Qty)Unit" in RID order.
            foreach (DataRow dr in donateGiftItems.Rows)
            {
                string itemName = dr["Item_Name"].ToString();
                string qty = dr["Quantity"].ToString();
                string unit = dr["Unit"].ToString();

                donateItemsDesc += "," + itemName + "(" + qty + ")" + unit;
            }
            if (!string.IsNullOrEmpty(donateItemsDesc))
            {
                donateItemsDesc = donateItemsDesc.Remove(0, 1);
            }

            // Uses its own template key but the same DonateItemsDesc parameter name as donated
            // charge items.
            this.GetTemplateInfo("DONATE_GIFT_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(giftDonateInfo.Operate_Date)));
            paramList.Add(this.ConvertToJsonElement("DonateItemsDesc", donateItemsDesc));

            // Sends the gift notice, and the result is not checked.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the gift notice with the shared status and interface details.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 赠送积分通知：会员消费充值时赠送积分时发送记录通知短信
        /// </summary>
        /// <param name="bizNo"></param>
        private void DonatePoint(string bizNo)
        {
            // Looks up the point donation by business number.
            Membershop.Core.Business.Sale.PointDonate pointDonate = new Membershop.Core.Business.Sale.PointDonate();
            Membershop.Core.Models.Sale.PointDonateInfo pointDonateInfo = pointDonate.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo ends the handler quietly.
            if (pointDonateInfo == null || string.IsNullOrEmpty(pointDonateInfo.BizNo))
                return;

            string msgContent = "";

            string memberID = pointDonateInfo.MemberID;
            string memberName = pointDonateInfo.Name;
            string memberCardNo = pointDonateInfo.CardNo;
            string mobileNo = pointDonateInfo.MobileNo;
            string accountPoints = "";
            mobileNos = mobileNo;
            // The point total is read from the member record at the time the notice is built.
            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
            accountPoints = memberInfo.Account_Points.ToString();

            this.GetTemplateInfo("DONATE_POINT_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(pointDonateInfo.Operate_Date)));
            // The donated points come from the donation record and are shown with plain ToString.
            paramList.Add(this.ConvertToJsonElement("DonatePoints", pointDonateInfo.Donate_Points.ToString()));
            paramList.Add(this.ConvertToJsonElement("AccountPoints", accountPoints));

            // Sends the four elements, and the result is not checked.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the point donation notice with the shared status and interface details.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 赠送代金券通知：会员消费充值时赠送代金券时发送记录通知短信
        /// </summary>
        /// <param name="bizNo"></param>
        private void DonateVoucher( string bizNo)
        {
            // Looks up the voucher donation by business number.
            Membershop.Core.Business.Sale.VoucherDonate voucherDonate = new Membershop.Core.Business.Sale.VoucherDonate();
            Membershop.Core.Models.Sale.VoucherDonateInfo voucherDonateInfo = voucherDonate.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo ends the handler before the voucher lookup.
            if (voucherDonateInfo == null || string.IsNullOrEmpty(voucherDonateInfo.BizNo))
                return;

            // The voucher instance is looked up by the VoucherNo on the donation record, to obtain
            // its expiry date.
            Membershop.Core.Models.Voucher.VoucherInstanceInfo voucherInstanceInfo = new Membershop.Core.Business.Voucher.Voucher().GetVoucherInstanceEntity(voucherDonateInfo.VoucherNo);

            // A missing voucher instance also ends the handler, so nothing is sent or recorded.
            if (voucherInstanceInfo == null || string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo))
                return;

            string msgContent = "";

            string memberID = voucherDonateInfo.MemberID;
            string memberName = voucherDonateInfo.Name;
            string memberCardNo = voucherDonateInfo.CardNo;
            string mobileNo = voucherDonateInfo.MobileNo;
            // No member record is read in this handler, so no balance or point total is sent.
            mobileNos = mobileNo;

            this.GetTemplateInfo("DONATE_VOUCHER_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(voucherDonateInfo.Operate_Date)));
            // The face value comes from the donation record, while the expiry date comes from the
            // voucher instance.
            paramList.Add(this.ConvertToJsonElement("VoucherFaceValue", voucherDonateInfo.Face_Value.ToString("F2")));
            // The expiry date is formatted to the minute, like the other dates.
            paramList.Add(this.ConvertToJsonElement("VoucherExpireDate", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(voucherInstanceInfo.Voucher_Expire_Date)));

            // Sends the four elements, and the result is not checked.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));


            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the voucher notice with the shared status and interface details.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

        /// <summary>
        /// 赠品兑换通知：会员积分兑换时消费时发送记录通知短信
        /// </summary>
        /// <param name="bizNo"></param>
        private void GiftExchange( string bizNo)
        {
            // One GiftExchange object serves both the header lookup and the detail rows.
            Membershop.Core.Business.Sale.GiftExchange giftExchange = new Membershop.Core.Business.Sale.GiftExchange();
            Membershop.Core.Models.Sale.GiftExchangeInfo giftExchangeInfo = giftExchange.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo ends the handler quietly.
            if (giftExchangeInfo == null || string.IsNullOrEmpty(giftExchangeInfo.BizNo))
                return;

            string msgContent = "";

            string memberID = giftExchangeInfo.MemberID;
            string memberName = giftExchangeInfo.Name;
            string memberCardNo = giftExchangeInfo.CardNo;
            string mobileNo = giftExchangeInfo.MobileNo;
            string accountPoints = "";
            string exchageItemsDesc = "";
            mobileNos = mobileNo;

            //兑换的商品列表
            DataTable donateGiftItems = giftExchange.GetExchangeDetailDataList(giftExchangeInfo.RID, "", "d.RID ASC");
            // The exchanged items are listed in detail RID order, in the same comma-joined
            // "Name(Qty)Unit" form as the donation lists.
            foreach (DataRow dr in donateGiftItems.Rows)
            {
                string itemName = dr["Item_Name"].ToString();
                string qty = dr["Quantity"].ToString();
                string unit = dr["Unit"].ToString();

                exchageItemsDesc += "," + itemName + "(" + qty + ")" + unit;
            }
            if (!string.IsNullOrEmpty(exchageItemsDesc))
            {
                // Drops the leading comma, as the donation handlers do, and leaves an empty list
                // untouched.
                exchageItemsDesc = exchageItemsDesc.Remove(0, 1);
            }

            // The point total is read after the item list, from the member record, at the time the
            // notice is built.
            BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
            accountPoints = memberInfo.Account_Points.ToString();

            this.GetTemplateInfo("GIFTEXCHANGE_NOTIFICATION_MSG", out templateID, out msgContent);

            paramList = new List<string>();
            paramList.Add(this.ConvertToJsonElement("MemberName", memberName));
            paramList.Add(this.ConvertToJsonElement("DateTime", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(giftExchangeInfo.Operate_Date)));
            paramList.Add(this.ConvertToJsonElement("ExchangeItemsDesc", exchageItemsDesc));
            // Cost_Points is the point cost of this exchange, shown with plain ToString.
            paramList.Add(this.ConvertToJsonElement("CostPoints", giftExchangeInfo.Cost_Points.ToString()));
            paramList.Add(this.ConvertToJsonElement("AccountPoints", accountPoints));


            // Sends the five elements, and the result is not checked.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, this.ConvertToJsonObject(paramList));

            foreach (string param in paramList)
            {
                string paramKey = string.Empty;
                string paramValue = string.Empty;

                this.ParseMessageParam(param, out paramKey, out paramValue);

                msgContent = msgContent.Replace(this.ParamKeyWrapper(paramKey), paramValue);
            }

            this.AddSignature(ref msgContent);

            //消息对象
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo msgTaskInfo = Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(base.ShopCode, base.ShopName,
                base.EmployeeID, base.EmployeeName, DateTime.Now, msgContent, memberID, memberName,
                memberCardNo, mobileNo);

            // Records the exchange notice with the shared status and interface details.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(msgTaskInfo, SMSInterfaceID, SMSInterfaceName, this.SendStatus,true);
        }

       
        /// <summary>
        /// 返回模板信息
        /// </summary>
        /// <param name="templateKey"></param>
        /// <param name="templateID"></param>
        /// <param name="templateValue"></param>
        private void GetTemplateInfo(string templateKey, out string templateID, out string templateValue)
        {
            // With this file's using directives, SMSTemplate is the Business class. A null result
            // would make the next line throw.
            SMSTemplateInfo templateInfo = new SMSTemplate().GetEntity(templateKey);
            // Template_ID is sent to the SMS service, while Template_Value is the local text whose
            // ${Key} placeholders the handlers fill.
            templateID = templateInfo.Template_ID;
            templateValue = templateInfo.Template_Value;
        }

        #region 辅助方法
        /// <summary>
        /// 转换元素为JSON格式
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ConvertToJsonElement(string key, string value)
        {
            // ParseMessageParam splits each element at its first colon and strips double quotes.
            // The key and value must come back out that way for the local replacement to work.
            return SMSContentHelper.ConvertToJsonElement(key, value);
        }
        /// <summary>
        /// Combines the elements built by ConvertToJsonElement into the parameter object sent with
        /// the message.
        /// </summary>
        private string ConvertToJsonObject(List<string> elements)
        {
            // Called once per handler, just before SendSMS, on the list the handler built.
            return SMSContentHelper.ConvertToJsonObject(elements);
        }
        /// <summary>
        /// 解析消息参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="paramKey"></param>
        /// <param name="paramValue"></param>
        private void ParseMessageParam(string param, out string paramKey, out string paramValue)
        {
            // These initial values only give the out parameters a value before the split.
            paramKey = string.Empty;
            paramValue = string.Empty;

            // The split is limited to 2 parts, so only the first colon separates key from value. A
            // value such as "12:30" therefore stays whole. An element with no colon leaves fields
            // with one entry, and fields[1] throws.
            string[] fields = param.Split(new char[] { ':' }, 2);
            // Every double quote is removed, including any inside the value itself.
            paramKey = fields[0].Replace("\"", "");
            // For example, the text "ChargeAmount":"100.00" gives key ChargeAmount and value
            // 100.00.
            paramValue = fields[1].Replace("\"", "");
        }
        /// <summary>
        /// 参数包装专用编号
        /// </summary>
        /// <param name="paramKey"></param>
        /// <returns></returns>
        private string ParamKeyWrapper(string paramKey)
        {
            //采用${}封装后的信息，远端可直接替换信息
            return "${" + paramKey + "}";
        }
        #endregion

        #region 追加签名
        //采用【】方式追加签名
        private void AddSignature(ref string msgContent)
        {
            // For example, a signature "Shop" with the text "Hi" gives "【Shop】Hi". This affects
            // only the stored copy, since SMSHelper hands the signature to the SDK separately.
            msgContent = "【" + settingInfo.Signature + "】" + msgContent;
        }
        #endregion





    }
}
