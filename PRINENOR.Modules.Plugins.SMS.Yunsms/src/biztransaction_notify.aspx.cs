/*
 * Handles a request that names a business event through the biztype and bizno query values: it
 * fills an SMS template from that event's record, sends it, and logs the notification. Page_Load
 * first puts the module settings and the configured SMS interface's ID and name into fields, then
 * picks one handler by biztype. Each handler loads its record and returns if it is missing. It
 * then reads a template by key, replaces ${...} placeholders by plain string replacement, lets
 * AddSignature add the bracketed signature, calls SMSHelper to send, and logs through
 * MemberNotify.BizTransactionNotify using the fields Page_Load set. The gettemplateinfo case
 * instead writes one template's ID and text as JSON. Other exceptions end the response without
 * writing anything.
 */
using System;
using System.Web;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms
{

    public partial class biztransaction_notify : BasePage
    {
        #region Private Members

        /// <summary>
        /// Passed unchanged as the status argument of every BizTransactionNotify call; nothing in
        /// this class changes it, and the return value of SendSMS is not read, so every log entry
        /// carries this same value.
        /// </summary>
        string SendStatus = "9";

        /// <summary>
        /// Each handler copies the member's single mobile number here just before sending and
        /// passes this field, not its local, as the SendSMS recipient.
        /// </summary>
        string mobileNos;
        /// <summary>
        /// Overwritten by every GetTemplateContent call, so after a handler runs it holds the ID of
        /// the template that handler loaded.
        /// </summary>
        string templateID;
        /// <summary>
        /// Set at the start of Page_Load before any handler runs; every handler reads Signature
        /// from it and AddSignature also reads Signature_Position, so they depend on Page_Load
        /// having filled it first.
        /// </summary>
        ClassLibrary.Model.SettingInfo settingInfo;
        /// <summary>
        /// Read from SystemConfig on each request, not from the settings cache, and passed with the
        /// name to every BizTransactionNotify call.
        /// </summary>
        string SMSInterfaceID;//短信接口标识
        string SMSInterfaceName;//短信接口名称

        #endregion

        /// <summary>
        /// Entry point for every request: reads biztype and bizno, loads settings and interface
        /// info, then runs at most one handler; a missing or unknown biztype matches no case and
        /// the page returns an empty body.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string bizType = Request.QueryString["biztype"];
            string bizNo = Request.QueryString["bizno"];
            // This try covers settings loading, the interface lookup and every handler, so a bad
            // bizno (for example a non-numeric log ID reaching Int32.Parse) or any failing lookup
            // ends the response quietly instead of showing an error page.
            try
            {
                //获取系统设置
                string cacheName = "SMS_INTERFACE_YUNSMS_CONFIGINFO";
                // The settings entity is shared by all requests through the application cache
                // under this fixed key; the check and the Insert are separate steps, so two first
                // requests may both load it, and the later Insert replaces the earlier entry.
                if (HttpContext.Current.Cache[cacheName] != null)
                {
                    settingInfo = (ClassLibrary.Model.SettingInfo)HttpContext.Current.Cache[cacheName];
                }
                else
                {
                    // On a cache miss the settings are read through the Setting business class;
                    // Cache.Insert rejects a null value with ArgumentNullException, which would
                    // land in the outer catch.
                    settingInfo = new ClassLibrary
                        .Business
                        .Setting().GetEntity();
                    // NoAbsoluteExpiration with a 20-minute TimeSpan gives a sliding expiration:
                    // each read inside 20 minutes keeps the entry alive, so a changed setting is
                    // not reloaded while requests keep reading it.
                    HttpContext.Current.Cache.Insert(cacheName, settingInfo, null, System.Web.Caching.Cache.NoAbsoluteExpiration,
                        TimeSpan.FromMinutes(20));
                }

                //获取短信平台信息
                SMSInterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
                // The name is reset and then taken from the interface entity; if that lookup
                // yields no entity, the property access throws and the outer catch ends the
                // response before any handler runs.
                SMSInterfaceName = null;
                Membershop.Core.Models.SMS.SMSInterfaceInfo smsInterfaceInfo = new Membershop.Core.Business.SMS.SMSInterface().GetEntity(SMSInterfaceID);
                SMSInterfaceName = smsInterfaceInfo.Interface_Name;
                // biztype is matched exactly and case-sensitively; a value such as WalletCharge
                // falls through every case, so nothing is sent and nothing is written.
                switch (bizType)
                {
                    case "membermanage":
                        // act is read only for this case, where it selects which of four templates
                        // MemberManage fills.
                        string act = Request.QueryString["act"];
                        MemberManage(bizNo, act);
                        break;
                    case "memberupgrade":
                        MemberUpgrade(bizNo);
                        break;
                    case "walletcharge":
                        WalletCharge(bizNo);
                        break;
                    case "walletwithdraw":
                        WalletWithdraw(bizNo);
                        break;
                    case "consumecharge":
                        ConsumeCharge(bizNo);
                        break;
                    case "donatechargeitem":
                        DonateChargeItem(bizNo);
                        break;
                    case "donategift":
                        DonateGift(bizNo);
                        break;
                    case "donatepoint":
                        DonatePoint(bizNo);
                        break;
                    case "donatevoucher":
                        DonateVoucher(bizNo);
                        break;
                    case "giftexchange":
                        GiftExchange(bizNo);
                        break;
                    case "gettemplateinfo"://获取消息模块信息
                        try
                        {
                            // Here bizno carries a template key, not a record number, and the
                            // template is returned to the caller rather than sent.
                            string templateKey = bizNo;
                            string _templateID = string.Empty;
                            string _templateContent = string.Empty;
                            GetTemplateInfo(templateKey, out _templateID, out _templateContent);
                            // The JSON is concatenated by hand; JavaScriptStringEncode escapes
                            // quotes, backslashes and control characters so template text with
                            // double quotes or line breaks cannot end a JSON string early.
                            Response.Write("{\"result_code\":\"ok\",\"result_msg\":\"ok\",\"templateID\":\"" + HttpUtility.JavaScriptStringEncode(_templateID) + "\",\"templateContent\":\"" + HttpUtility.JavaScriptStringEncode(_templateContent) + "\"}");
                            // Response.End stops the page by raising ThreadAbortException; the
                            // empty handler below catches it so the success output is not followed
                            // by the error payload from the generic catch.
                            Response.End();
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                        }
                        catch (Exception ex2)
                        {
                            // Failures in the template lookup go back to the caller as result_code
                            // error with the exception message, instead of the empty body the
                            // outer catch produces.
                            Response.Write("{\"result_code\":\"error\",\"result_msg\":\"" + HttpUtility.JavaScriptStringEncode(ex2.Message) + "\"}");
                            Response.End();
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // Ends the response without writing anything, the same empty result an unmatched
                // biztype gives; nothing is logged here.
                Response.End();
            }
        }

        #region MemberManage

        /// <summary>
        /// Notifies a member of a change in the key-information history; logID must parse as Int32,
        /// and a null entry or one with RID 0 returns before any template is read, so nothing is
        /// sent or logged.
        /// </summary>
        private void MemberManage(string logID, string act)
        {
            PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo logInfo = PRINENOR.BizComponents.Member.API.Member.GetMemberKeyInfoHistoryEntity(Int32.Parse(logID));
            if (logInfo == null || logInfo.RID == 0) return;

            //获取会员基本信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(logInfo.MemberID);
            string msgContent = "";//消息内容
            string memberID = logInfo.MemberID;
            // Name, card number and mobile come from the member record as it is now; the log entry
            // supplies only the member ID, old and new values, date and shop.
            string memberName = memberInfo.MemberName;
            string cardNo = memberInfo.CardNo;
            string mobileNo = memberInfo.MobileNo;
            // act selects the template; any other value leaves msgContent empty, and the shared
            // replacements, signature, send and log below still run on that empty text.
            if (act == "changecard")
            {
                msgContent = GetTemplateContent("MEMBER_CHANGECARD_NOTIFICATION_MSG");
                // Replacement is literal and case-sensitive; String.Replace with a null new value
                // removes the placeholder, so a null New_Value deletes ${NewCardNo} from the
                // message.
                msgContent = msgContent.Replace("${NewCardNo}", logInfo.New_Value);
            }
            else if (act == "changelevel")
            {
                // For a level change the history entry's Old_Value and New_Value hold the level
                // names shown to the member.
                string OldLevelName = logInfo.Old_Value;
                string NewLevelName = logInfo.New_Value;

                msgContent = GetTemplateContent("MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                msgContent = msgContent.Replace("${OldLevelName}", OldLevelName);
                msgContent = msgContent.Replace("${NewLevelName}", NewLevelName);
            }
            else if (act == "freeze")
            {
                msgContent = GetTemplateContent("MEMBER_FREEZE_NOTIFICATION_MSG");
            }
            else if (act == "unfreeze")
            {
                msgContent = GetTemplateContent("MEMBER_UNFREEZE_NOTIFICATION_MSG");
            }

            // Shared placeholders are filled after the act-specific ones; Replace leaves text
            // unchanged when a placeholder is absent, so one list of replacements serves all four
            // templates.
            msgContent = msgContent.Replace("${MemberName}", memberName);
            // The time shown is the history entry's Operate_Date, formatted to the minute by
            // DateHelper, not the time of sending.
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(logInfo.Operate_Date));
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", logInfo.Shop_Name);
            // ${Signature} inside the template body is filled here regardless of AddSignature,
            // which may also add the signature in brackets at the start or end.
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            // The log stores msgContent after AddSignature, so it records the text actually passed
            // to SendSMS, stamped with DateTime.Now and the operator fields ShopCode, ShopName,
            // EmployeeID and EmployeeName.
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region MemberUpgrade

        /// <summary>
        /// Same flow as MemberManage for a level-change log entry: the ID must parse as Int32, a
        /// null entry or RID 0 returns, and only ${NewLevelName} is filled beyond the shared
        /// placeholders.
        /// </summary>
        private void MemberUpgrade(string logID)
        {
            PRINENOR.BizComponents.Member.Entities.Models.MemberLevelChangeLogInfo logInfo = PRINENOR.BizComponents.Member.API
                .Member.GetMemberLevelChangedLogEntity(Int32.Parse(logID));
            if (logInfo == null || logInfo.RID == 0) return;

            //获取会员基本信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(logInfo.MemberID);
            string msgContent = "";//消息内容
            string memberID = logInfo.MemberID;
            string memberName = memberInfo.MemberName;
            string cardNo = memberInfo.CardNo;
            string mobileNo = memberInfo.MobileNo;

            string NewLevelName = logInfo.New_Level_Name;

            msgContent = GetTemplateContent("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
            msgContent = msgContent.Replace("${NewLevelName}", NewLevelName);

            msgContent = msgContent.Replace("${MemberName}", memberName);
            // Unlike the other handlers, the time is the moment of sending, not a date taken from
            // the log entry.
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now));
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", logInfo.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region WalletCharge

        /// <summary>
        /// Notifies a wallet top-up found by business number; a null record or one with an empty
        /// BizNo returns before the member is read or anything is sent.
        /// </summary>
        private void WalletCharge(string bizNo)
        {
            Membershop.Core.Models.Charge.WalletChargeInfo walletCharge = new Membershop.Core.Business.Charge.WalletCharge().GetEntityByBizNo(bizNo);
            if (walletCharge == null || string.IsNullOrEmpty(walletCharge.BizNo)) return;

            string msgContent = GetTemplateContent("WALLETCHARGE_NOTIFICATION_MSG");
            string memberID = walletCharge.MemberID;
            string memberName = walletCharge.Name;
            string cardNo = walletCharge.CardNo;
            string mobileNo = walletCharge.MobileNo;
            string accountBalance = "";

            //获取会员当前信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberNow
                 = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            #region ...
            // The balance comes from a fresh member read, so it shows the account at send time
            // rather than a figure stored with the charge; F2 gives two decimals, so 150 becomes
            // 150.00.
            accountBalance = memberNow.Account_Balance.ToString("F2");
            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(walletCharge.Charge_Date));
            // Charge, pay and donate amounts are separate fields of the charge record, each
            // formatted with two decimals; the template decides which of them appear.
            msgContent = msgContent.Replace("${ChargeAmount}", walletCharge.Charge_Amount.ToString("F2"));
            msgContent = msgContent.Replace("${PayAmount}", walletCharge.Pay_Amount.ToString("F2"));
            msgContent = msgContent.Replace("${DonateAmount}", walletCharge.Donate_Amount.ToString("F2"));
            msgContent = msgContent.Replace("${AccountBalance}", accountBalance);
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", walletCharge.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);

            #endregion
        }

        #endregion

        #region WalletWithdraw

        /// <summary>
        /// Same pattern as WalletCharge for a withdrawal record; the member name here comes from
        /// Member_Name instead of Name.
        /// </summary>
        private void WalletWithdraw(string bizNo)
        {
            Membershop.Core.Models.Charge.WalletWithdrawInfo walletWithdraw = new Membershop.Core.Business.Charge.WalletWithdraw().GetEntityByBizNo(bizNo);
            if (walletWithdraw == null || string.IsNullOrEmpty(walletWithdraw.BizNo)) return;

            string msgContent = GetTemplateContent("WALLETWITHDRAW_NOTIFICATION_MSG");
            string memberID = walletWithdraw.MemberID;
            string memberName = walletWithdraw.Member_Name;
            string cardNo = walletWithdraw.CardNo;
            string mobileNo = walletWithdraw.MobileNo;
            string accountBalance = "";

            //获取会员当前信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberNow
                 = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            #region ...
            accountBalance = memberNow.Account_Balance.ToString("F2");
            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(walletWithdraw.Withdraw_Date));
            // The withdrawn amount comes from the record, while ${AccountBalance} is the member's
            // balance read at send time, both with two decimals.
            msgContent = msgContent.Replace("${WithdrawAmount}", walletWithdraw.Withdraw_Amount.ToString("F2"));
            msgContent = msgContent.Replace("${AccountBalance}", accountBalance);
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", walletWithdraw.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);

            #endregion
        }

        #endregion

        #region ConsumeCharge

        /// <summary>
        /// Notifies a consumption charge; Charge_Biz_Type is stored as a string and compared with
        /// the decimal text of ChargeBizType values to choose one of four templates.
        /// </summary>
        private void ConsumeCharge(string bizNo)
        {
            Membershop.Core.Models.Consume.ChargeMasterInfo chargeMaster = new Membershop.Core.Business.Consume.ChargeMaster().GetEntityByBizNo(bizNo);
            if (chargeMaster == null || string.IsNullOrEmpty(chargeMaster.BizNo)) return;

            string msgContent = "";
            string memberID = chargeMaster.MemberID;
            string memberName = chargeMaster.Name;
            string cardNo = chargeMaster.CardNo;
            string mobileNo = chargeMaster.MobileNo;
            string accountBalance = "";
            string accountPoints = "";

            //获取会员当前信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberNow
              = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            // Balance and points are read before branching because every branch fills
            // ${AccountBalance} and ${AccountPoints}; points use the default ToString, so no
            // decimals are added.
            accountBalance = memberNow.Account_Balance.ToString("F2");
            accountPoints = memberNow.Account_Points.ToString();

            // ToString("d") on the int cast gives plain decimal digits, so the match needs the
            // stored text to be exactly those digits, with no padding or spaces.
            if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d"))//"1"
            {
                #region ...

                msgContent = GetTemplateContent("CONSUMECHARGE_NOTIFICATION_MSG");
                msgContent = msgContent.Replace("${MemberName}", memberName);
                msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date));
                msgContent = msgContent.Replace("${ConsumeAmount}", chargeMaster.Charges.ToString("F2"));
                msgContent = msgContent.Replace("${DonatePoints}", chargeMaster.Donate_Points.ToString());
                msgContent = msgContent.Replace("${AccountPoints}", accountPoints);
                msgContent = msgContent.Replace("${AccountBalance}", accountBalance);
                msgContent = msgContent.Replace("${PayTypeName}", chargeMaster.PayType_Desc);
                msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
                msgContent = msgContent.Replace("${ShopName}", chargeMaster.Shop_Name);
                msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

                #endregion
            }
            else if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d"))//"2"
            {
                #region ...

                // Only the point-card branch reads the member's point card, to fill
                // ${RemanentQuantity} with its remaining count; the quantity consumed comes from
                // the charge record.
                Membershop.Core.Models.MemberPointCardInfo memberPointCard = new Membershop.Core.Business.MemberPointCard().GetEntity(chargeMaster.Member_PointCardID);
                msgContent = GetTemplateContent("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                msgContent = msgContent.Replace("${MemberName}", memberName);
                msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date));
                msgContent = msgContent.Replace("${PointCardName}", chargeMaster.PointCard_Name);
                msgContent = msgContent.Replace("${PointCardConsumeQuantity}", chargeMaster.PointCard_ConsumeQuantity.ToString());
                msgContent = msgContent.Replace("${RemanentQuantity}", memberPointCard.PointCard_RemainingCount.ToString());
                msgContent = msgContent.Replace("${DonatePoints}", chargeMaster.Donate_Points.ToString());
                msgContent = msgContent.Replace("${AccountPoints}", accountPoints);
                msgContent = msgContent.Replace("${AccountBalance}", accountBalance);
                msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
                msgContent = msgContent.Replace("${ShopName}", chargeMaster.Shop_Name);
                msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

                #endregion
            }
            else if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d"))//"3"
            {
                #region ...

                // The point-consumption template gets no amount or pay type, only the points
                // donated and the current points and balance.
                msgContent = GetTemplateContent("CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                msgContent = msgContent.Replace("${MemberName}", memberName);
                msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date));
                msgContent = msgContent.Replace("${DonatePoints}", chargeMaster.Donate_Points.ToString());
                msgContent = msgContent.Replace("${AccountPoints}", accountPoints);
                msgContent = msgContent.Replace("${AccountBalance}", accountBalance);
                msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
                msgContent = msgContent.Replace("${ShopName}", chargeMaster.Shop_Name);
                msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

                #endregion
            }
            else if (chargeMaster.Charge_Biz_Type == ((int)Membershop.Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge).ToString("d"))//"4"
            {
                #region ...

                msgContent = GetTemplateContent("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                msgContent = msgContent.Replace("${MemberName}", memberName);
                msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(chargeMaster.Operate_Date));
                msgContent = msgContent.Replace("${ConsumeAmount}", chargeMaster.Charges.ToString("F2"));
                msgContent = msgContent.Replace("${DonatePoints}", chargeMaster.Donate_Points.ToString());
                msgContent = msgContent.Replace("${AccountPoints}", accountPoints);
                msgContent = msgContent.Replace("${AccountBalance}", accountBalance);
                msgContent = msgContent.Replace("${PayTypeName}", chargeMaster.PayType_Desc);
                msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
                msgContent = msgContent.Replace("${ShopName}", chargeMaster.Shop_Name);
                msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

                #endregion
            }

            // If Charge_Biz_Type matches none of the four values, msgContent is still empty here,
            // and the signature, send and log steps still run with it.
            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region DonateChargeItem

        /// <summary>
        /// Notifies donated charge items; the ChargeItemDonate object is kept so that the same
        /// instance also loads the item rows for the record's RID.
        /// </summary>
        private void DonateChargeItem(string bizNo)
        {
            Membershop.Core.Business.Sale.ChargeItemDonate chargeItemDonate = new Membershop.Core.Business.Sale.ChargeItemDonate();
            Membershop.Core.Models.Sale.ChargeItemDonateInfo chargeItemDonateInfo = chargeItemDonate.GetEntityByBizNo(bizNo);
            if (chargeItemDonateInfo == null || string.IsNullOrEmpty(chargeItemDonateInfo.BizNo)) return;

            string msgContent = GetTemplateContent("DONATE_CHARGEITEM_NOTIFICATION_MSG");
            string memberID = chargeItemDonateInfo.MemberID;
            string memberName = chargeItemDonateInfo.Name;
            string cardNo = chargeItemDonateInfo.CardNo;
            string mobileNo = chargeItemDonateInfo.MobileNo;
            string DonateItemsDesc = "";
            //获取赠送项目明细
            System.Data.DataTable dtDonate = chargeItemDonate.GetDonateChargeItems(chargeItemDonateInfo.RID, "", "i.RID ASC");

            // Rows arrive in i.RID ascending order and each adds ,Name(Quantity)Unit, so rows
            // (Wash, 2, times) and (Cut, 1, time) build ,Wash(2)times,Cut(1)time.
            foreach (System.Data.DataRow row in dtDonate.Rows)
            {
                // Columns are read by name; a DBNull cell becomes an empty string through
                // ToString.
                string item_Name = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();
                DonateItemsDesc += ("," + item_Name + "(" + quantity + ")" + unit);
            }
            // Dropping the first character removes the leading comma, giving
            // Wash(2)times,Cut(1)time; with no rows the text stays empty and ${DonateItemsDesc} is
            // replaced by nothing.
            if (!string.IsNullOrEmpty(DonateItemsDesc)) DonateItemsDesc = DonateItemsDesc.Remove(0, 1);

            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(chargeItemDonateInfo.Operate_Date));
            msgContent = msgContent.Replace("${DonateItemsDesc}", DonateItemsDesc);
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", chargeItemDonateInfo.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region DonateGift

        /// <summary>
        /// Same steps as DonateChargeItem, except that the rows come from GetDonateGiftItems and
        /// the gift donation template is used.
        /// </summary>
        private void DonateGift(string bizNo)
        {
            Membershop.Core.Business.Sale.GiftDonate giftDonate = new Membershop.Core.Business.Sale.GiftDonate();
            Membershop.Core.Models.Sale.GiftDonateInfo giftDonateInfo = giftDonate.GetEntityByBizNo(bizNo);
            if (giftDonateInfo == null || string.IsNullOrEmpty(giftDonateInfo.BizNo)) return;

            string msgContent = GetTemplateContent("DONATE_GIFT_NOTIFICATION_MSG");
            string memberID = giftDonateInfo.MemberID;
            string memberName = giftDonateInfo.Name;
            string cardNo = giftDonateInfo.CardNo;
            string mobileNo = giftDonateInfo.MobileNo;
            string DonateItemsDesc = "";
            //获取赠送项目明细
            System.Data.DataTable dtDonate = giftDonate.GetDonateGiftItems(giftDonateInfo.RID, "", "i.RID ASC");

            foreach (System.Data.DataRow row in dtDonate.Rows)
            {
                string item_Name = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();
                DonateItemsDesc += ("," + item_Name + "(" + quantity + ")" + unit);
            }
            // Removes the leading comma left by the loop; an empty list stays empty.
            if (!string.IsNullOrEmpty(DonateItemsDesc)) DonateItemsDesc = DonateItemsDesc.Remove(0, 1);

            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(giftDonateInfo.Operate_Date));
            msgContent = msgContent.Replace("${DonateItemsDesc}", DonateItemsDesc);
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", giftDonateInfo.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region DonatePoint

        /// <summary>
        /// Notifies donated points: ${DonatePoints} is the amount in the donation record and
        /// ${AccountPoints} the member's total read at send time.
        /// </summary>
        private void DonatePoint(string bizNo)
        {
            Membershop.Core.Business.Sale.PointDonate pointDonate = new Membershop.Core.Business.Sale.PointDonate();
            Membershop.Core.Models.Sale.PointDonateInfo pointDonateInfo = pointDonate.GetEntityByBizNo(bizNo);
            if (pointDonateInfo == null || string.IsNullOrEmpty(pointDonateInfo.BizNo)) return;

            string msgContent = GetTemplateContent("DONATE_POINT_NOTIFICATION_MSG");
            string memberID = pointDonateInfo.MemberID;
            string memberName = pointDonateInfo.Name;
            string cardNo = pointDonateInfo.CardNo;
            string mobileNo = pointDonateInfo.MobileNo;
            string accountPoints = "";

            //获取会员当前信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberNow
              = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            accountPoints = memberNow.Account_Points.ToString();

            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(pointDonateInfo.Operate_Date));
            msgContent = msgContent.Replace("${DonatePoints}", pointDonateInfo.Donate_Points.ToString());
            msgContent = msgContent.Replace("${AccountPoints}", accountPoints);
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", pointDonateInfo.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region DonateVoucher

        /// <summary>
        /// Notifies a donated voucher.
        /// </summary>
        private void DonateVoucher(string bizNo)
        {
            Membershop.Core.Business.Sale.VoucherDonate voucherDonate = new Membershop.Core.Business.Sale.VoucherDonate();
            Membershop.Core.Models.Sale.VoucherDonateInfo voucherDonateInfo = voucherDonate.GetEntityByBizNo(bizNo);
            // The voucher donation record is looked up by bizno; a null record or an empty BizNo
            // returns before anything is sent.
            if (voucherDonateInfo == null || string.IsNullOrEmpty(voucherDonateInfo.BizNo)) return;

            Membershop.Core.Models.Voucher.VoucherInstanceInfo voucherInfo = new Membershop.Core.Business.Voucher.Voucher().GetVoucherInstanceEntity(voucherDonateInfo.VoucherNo);
            // The voucher instance is then looked up by the record's VoucherNo; a null instance or
            // an empty VoucherNo also returns, so no SMS or log is written.
            if (voucherInfo == null || string.IsNullOrEmpty(voucherInfo.VoucherNo)) return;

            string msgContent = GetTemplateContent("DONATE_VOUCHER_NOTIFICATION_MSG");
            string memberID = voucherDonateInfo.MemberID;
            string memberName = voucherDonateInfo.Name;
            string cardNo = voucherDonateInfo.CardNo;
            string mobileNo = voucherDonateInfo.MobileNo;

            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(voucherDonateInfo.Operate_Date));
            // The face value comes from the donation record with two decimals; the expiry date
            // comes from the voucher instance and is formatted to the minute like the other dates.
            msgContent = msgContent.Replace("${VoucherFaceValue}", voucherDonateInfo.Face_Value.ToString("F2"));
            msgContent = msgContent.Replace("${VoucherExpireDate}", DateHelper.GetLongTimeString_PrecisionToMinute(voucherInfo.Voucher_Expire_Date));
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", voucherDonateInfo.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region GiftExchange

        /// <summary>
        /// Notifies a points exchange: builds the list of exchanged items the same way the donation
        /// handlers do, ordered by d.RID, then reports the points spent and the member's current
        /// points.
        /// </summary>
        private void GiftExchange(string bizNo)
        {
            Membershop.Core.Business.Sale.GiftExchange giftExchange = new Membershop.Core.Business.Sale.GiftExchange();
            Membershop.Core.Models.Sale.GiftExchangeInfo giftExchangeInfo = giftExchange.GetEntityByBizNo(bizNo);
            if (giftExchangeInfo == null || string.IsNullOrEmpty(giftExchangeInfo.BizNo)) return;

            string msgContent = GetTemplateContent("GIFTEXCHANGE_NOTIFICATION_MSG");
            string memberID = giftExchangeInfo.MemberID;
            string memberName = giftExchangeInfo.Name;
            string cardNo = giftExchangeInfo.CardNo;
            string mobileNo = giftExchangeInfo.MobileNo;
            string accountPoints = "";
            string ExchangeItemsDesc = "";

            //获取兑换详情
            System.Data.DataTable dtDonate = giftExchange.GetExchangeDetailDataList(giftExchangeInfo.RID, "", "d.RID ASC");

            foreach (System.Data.DataRow row in dtDonate.Rows)
            {
                string item_Name = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();
                ExchangeItemsDesc += ("," + item_Name + "(" + quantity + ")" + unit);
            }
            // Drops the leading comma, so a single row (Mug, 1, pcs) gives Mug(1)pcs.
            if (!string.IsNullOrEmpty(ExchangeItemsDesc)) ExchangeItemsDesc = ExchangeItemsDesc.Remove(0, 1);

            //获取会员当前信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo memberNow
              = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            accountPoints = memberNow.Account_Points.ToString();

            msgContent = msgContent.Replace("${MemberName}", memberName);
            msgContent = msgContent.Replace("${DateTime}", DateHelper.GetLongTimeString_PrecisionToMinute(giftExchangeInfo.Operate_Date));
            msgContent = msgContent.Replace("${ExchangeItemsDesc}", ExchangeItemsDesc);
            // Cost_Points is the amount stored on the exchange record; ${AccountPoints} is read
            // from the member afterwards, at send time.
            msgContent = msgContent.Replace("${CostPoints}", giftExchangeInfo.Cost_Points.ToString());
            msgContent = msgContent.Replace("${AccountPoints}", accountPoints);
            msgContent = msgContent.Replace("${CompanyName}", CompanyShortName);
            msgContent = msgContent.Replace("${ShopName}", giftExchangeInfo.Shop_Name);
            msgContent = msgContent.Replace("${Signature}", settingInfo.Signature);

            mobileNos = mobileNo;
            //添加短信签名
            AddSignature(ref msgContent);
            //调用消息发送接口
            PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, "", msgContent);
            //记录消息日志
            Membershop.Core.Business.Notification.MemberNotify.MessageInfo messageInfo =
                Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(
                ShopCode,
                ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                    memberID,
                    memberName,
                    cardNo,
                    mobileNo);
            Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(messageInfo, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        #endregion

        #region GetTemplateContent

        /// <summary>
        /// Returns both the ID and the text for a key through out parameters, for the
        /// gettemplateinfo JSON response; unlike GetTemplateContent it leaves the templateID field
        /// untouched.
        /// </summary>
        private void GetTemplateInfo(string templateKey, out string templateID, out string templateValue)
        {
            ClassLibrary.Model.SMSTemplateInfo smsTemp = new ClassLibrary.Business.SMSTemplate().GetEntity(templateKey);
            templateID = smsTemp.Template_ID;
            templateValue = smsTemp.Template_Value;
        }
        /// <summary>
        /// Reads the template on every call, with no caching, stores its ID in the templateID field
        /// and returns its text; a null text makes the caller's first Replace throw, and
        /// Page_Load's catch then ends the response.
        /// </summary>
        private string GetTemplateContent(string templateKey)
        {
            ClassLibrary.Model.SMSTemplateInfo smsTemp = new ClassLibrary.Business.SMSTemplate().GetEntity(templateKey);
            templateID = smsTemp.Template_ID;
            return smsTemp.Template_Value;
        }

        #endregion

        #region AddSignature

        /// <summary>
        /// 添加短信签名
        /// </summary>
        /// <param name="msgContent"></param>
        private void AddSignature(ref string msgContent)
        {
            // A null or empty signature adds nothing; otherwise Signature_Position 1 puts the
            // signature in 【】 before the text and 2 puts it after, so Shop and Hello give
            // 【Shop】Hello or Hello【Shop】, and any other position leaves the text unchanged.
            if (!string.IsNullOrEmpty(settingInfo.Signature))
            {
                if (settingInfo.Signature_Position == "1")
                {
                    msgContent = "【" + settingInfo.Signature + "】" + msgContent;
                }
                else if (settingInfo.Signature_Position == "2")
                {
                    msgContent = msgContent + "【" + settingInfo.Signature + "】";
                }
            }
        }

        #endregion
    }
}
