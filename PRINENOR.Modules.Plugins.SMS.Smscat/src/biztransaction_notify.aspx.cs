/*
 * Sends one SMS notification for one membership business record named in the query string.
 * Page_Load first loads the Smscat signature settings, from the ASP.NET cache when present, and
 * the configured SMS interface ID and name into instance fields, then picks a handler by biztype.
 * Each handler loads its record, returns without sending when it is missing, reads the member
 * record where it needs name, balance or points, fills the ${...} placeholders of a stored
 * template, and adds the bracketed signature. The finished text is wrapped in a message carrying
 * the page's shop and employee details and passed to MemberNotify.BizTransactionNotify with the
 * interface fields and SendStatus.
 */
using System;
using System.Configuration;
using System.Data;
using System.Xml.Linq;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Business;
using PRINENOR.Modules.Membershop.Core.Business.Notification;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using WalletCharge = PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge;
using Voucher = PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher;
using SMSTemplate = PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Business.SMSTemplate;
using SMSTemplateInfo = PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model.SMSTemplateInfo;

namespace PRINENOR.Modules.Plugins.SMS.Smscat
{
    /// <summary>
    /// Page that sends one SMS for one business record, picked by the "biztype" query value and
    /// looked up by "bizno"; an unknown biztype sends nothing.
    /// </summary>
    public class biztransaction_notify : BasePage
    {
        /// <summary>
        /// Set in Page_Load before any handler runs; AddSignature reads it, so a handler called
        /// without that setup would throw on a null field.
        /// </summary>
        SettingInfo settingInfo;
        /// <summary>
        /// Both are filled in Page_Load, and every handler passes them unchanged to
        /// BizTransactionNotify.
        /// </summary>
        string SMSInterfaceID, SMSInterfaceName;
        /// <summary>
        /// Passed unchanged as the send status for every message this page creates.
        /// </summary>
        private string SendStatus = "3";

        /// <summary>
        /// Order matters here: the settings and interface fields must be loaded before the switch,
        /// because every handler uses them when signing and sending.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A missing biztype is null, which matches no case and falls to the default, so
            // nothing is sent.
            String bizType = Request.QueryString["biztype"];
            // Passed as text to every handler; MemberManage and MemberUpgrade parse it as an
            // integer log ID, the others use it as a business number.
            String bizNo = Request.QueryString["bizno"];
            // Any failure in lookup, templating or sending ends the response here with no message
            // and no error shown to the caller.
            try
            {
                // Settings are cached under this key with a 20-minute sliding expiry, so edits to
                // the signature or its position can take up to 20 minutes of idle time to show.
                string cacheKey = "SMS_INTERFACE_SMSCAT_CONFIGINFO";
                // The cached object is shared by all requests, so handlers must only read
                // settingInfo and never change its fields.
                if (HttpContext.Current.Cache[cacheKey] != null)
                {
                    // The cast assumes this key holds a SettingInfo; any other type stored under
                    // the same key would throw here.
                    settingInfo = (SettingInfo)HttpContext.Current.Cache[cacheKey];
                }
                else
                {
                    // Setting.GetEntity returns an object even when the settings table has no row,
                    // so that case caches empty values and AddSignature then adds nothing.
                    settingInfo = new Setting().GetEntity();
                    // Sliding expiry: each read within 20 minutes keeps the old settings alive, so
                    // a busy page may keep them longer.
                    HttpContext.Current.Cache.Insert(cacheKey, settingInfo, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(20), CacheItemPriority.Normal, null);
                }

                SMSInterfaceID = this.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                SMSInterfaceName = null;
                // The interface name is read from the configured interface ID on every request and
                // is not cached like the settings.
                SMSInterfaceInfo interfaceInfo = new SMSInterface().GetEntity(SMSInterfaceID);
                // If no interface matches the configured ID and the lookup returns null, this line
                // throws and the request ends with no message sent.
                SMSInterfaceName = interfaceInfo.Interface_Name;

                // Matching is exact and case-sensitive, e.g. "WalletCharge" reaches the default
                // case and sends nothing.
                switch (bizType)
                {
                    // Only this case reads "act", which chooses the template inside MemberManage.
                    case "membermanage":
                        // Read only here; a missing act arrives as null and is treated like any
                        // other unmatched value.
                        String act = Request.QueryString["act"];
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
                    default:
                        // Unknown biztype: nothing is looked up or sent, though the settings and
                        // interface lookups above have already run.
                        break;
                }

            }
            catch (Exception)
            {

                // Response.End throws ThreadAbortException in Web Forms, so nothing after this
                // line runs.
                Response.End();
            }
        }

        //会员状态更改
        private void MemberManage(String logID, String act)
        {
            //获取操作记录
            PRINENOR.BizComponents.Member.Entities.Models.MemberKeyInfoHistoryInfo keyInfoHis = PRINENOR.BizComponents.Member.API.Member.GetMemberKeyInfoHistoryEntity(int.Parse(logID));
            // int.Parse throws on a missing or non-numeric log ID, and the catch in Page_Load ends
            // the request; a record with RID 0 is treated as not found.
            if (keyInfoHis == null || keyInfoHis.RID == 0) return;
            //获取会员信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(keyInfoHis.MemberID);
            // If act matches none of the branches below, the content stays empty, gets only the
            // signature added, and is still sent.
            string templateContent = "";
            // The member ID comes from the history record, while name, card and mobile come from
            // the member record looked up above; a null member record throws on the next line.
            string memberID = keyInfoHis.MemberID;
            string memberName = member.MemberName;
            string cardNo = member.CardNo;
            string memberMobileNO = member.MobileNo;
            // Comparison is exact, so "ChangeCard" or a value with a trailing space selects no
            // template.
            if (act == "changecard")
            {
                templateContent = GetTemplateContent("MEMBER_CHANGECARD_NOTIFICATION_MSG");
                // New_Value holds the new card number for this act; the old card number is not
                // placed in the text.
                templateContent = templateContent.Replace("${NewCardNo}", keyInfoHis.New_Value);
            }
            else if (act == "changelevel")
            {
                // For a level change the history record's old and new values are used directly as
                // the level names.
                string oldLevelName = keyInfoHis.Old_Value;
                string newLevelName = keyInfoHis.New_Value;
                templateContent = GetTemplateContent("MEMBER_CHANGELEVEL_NOTIFICATION_MSG");
                templateContent = templateContent.Replace("${OldLevelName}", oldLevelName);
                templateContent = templateContent.Replace("${NewLevelName}", newLevelName);
            }
            else if (act == "freeze")
            {
                templateContent = GetTemplateContent("MEMBER_FREEZE_NOTIFICATION_MSG");
            }
            else if (act == "unfreeze")
            {
                templateContent = GetTemplateContent("MEMBER_UNFREEZE_NOTIFICATION_MSG");
            }
            // Shared placeholders are filled after the act-specific ones; a placeholder missing
            // from the template is simply left alone.
            templateContent = templateContent.Replace("${MemberName}", memberName);
            // Replacements run in sequence, so text inserted by an earlier step is searched by
            // later ones; the date is the operation date from the history record, formatted to the
            // minute.
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(keyInfoHis.Operate_Date));
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            // The shop name comes from the history record, while the message itself is tagged with
            // the page's own ShopCode and ShopName.
            templateContent = templateContent.Replace("${ShopName}", keyInfoHis.Shop_Name);
            // The signature placeholder gets the company short name; the bracketed setting
            // signature is added separately by AddSignature.
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            // Run after all replacements so the signature text itself is never searched for
            // placeholders.
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            // Sends with the interface fields set in Page_Load; every handler ends with this same
            // call.
            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //会员 升级
        private void MemberUpgrade(String logID)
        {
            //获取升级履历
            PRINENOR.BizComponents.Member.Entities.Models.MemberLevelChangeLogInfo memberupgradeLog = PRINENOR.BizComponents.Member.API.Member.GetMemberLevelChangedLogEntity(int.Parse(logID));
            // Same not-found rule as MemberManage: null or RID 0 means nothing is sent.
            if (memberupgradeLog == null || memberupgradeLog.RID == 0) return;
            //获取会员信息
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberupgradeLog.MemberID);
            string templateContent = "";
            string memberID = memberupgradeLog.MemberID;
            string memberName = member.MemberName;
            string cardNo = member.CardNo;
            string memberMobileNO = member.MobileNo;

            // Only the new level name is filled here; if the template contains ${OldLevelName}, it
            // stays as literal text.
            String newLevelName = memberupgradeLog.New_Level_Name;
            templateContent = GetTemplateContent("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG");
            templateContent = templateContent.Replace("${NewLevelName}", newLevelName);
            templateContent = templateContent.Replace("${MemberName}", memberName);
            // Uses the time of sending, not a log date, unlike the other handlers.
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now));
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", memberupgradeLog.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //账户充值
        private void WalletCharge(String bizNo)
        {
            //获取业务单据
            WalletChargeInfo walletChargeInfo = new WalletCharge().GetEntityByBizNo(bizNo);
            // A record with an empty BizNo counts as not found.
            if (walletChargeInfo == null || string.IsNullOrEmpty(walletChargeInfo.BizNo)) return;
            // Loaded before the member lookup, so a missing template fails before the balance is
            // read.
            string templateContent = GetTemplateContent("WALLETCHARGE_NOTIFICATION_MSG");
            string memberID = walletChargeInfo.MemberID;
            string memberName = walletChargeInfo.Name;
            string cardNo = walletChargeInfo.CardNo;
            string memberMobileNO = walletChargeInfo.MobileNo;
            string accountBalance = "";

            // A second lookup by member ID; name, card and mobile still come from the charge
            // record, and only the balance comes from here.
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(walletChargeInfo.MemberID);
            // The balance is read after the top-up, so it shows the current balance, e.g. 150.00
            // after topping up 50.00 from 100.00.
            accountBalance = member.Account_Balance.ToString("F2");
            templateContent = templateContent.Replace("${MemberName}", memberName);
            // Charge_Date from the top-up record, formatted to the minute.
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(walletChargeInfo.Charge_Date));
            // F2 gives two decimals, e.g. 50 becomes "50.00".
            templateContent = templateContent.Replace("${ChargeAmount}", walletChargeInfo.Charge_Amount.ToString("F2"));
            // Pay and donate amounts are formatted like the charge amount, e.g. 45 and 5 print as
            // "45.00" and "5.00".
            templateContent = templateContent.Replace("${PayAmount}", walletChargeInfo.Pay_Amount.ToString("F2"));
            templateContent = templateContent.Replace("${DonateAmount}", walletChargeInfo.Donate_Amount.ToString("F2"));
            // F2 output follows the server's current culture, so under some cultures the decimal
            // separator is a comma.
            templateContent = templateContent.Replace("${AccountBalance}", accountBalance);
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", walletChargeInfo.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //账户提现
        private void WalletWithdraw(String bizNo)
        {
            //获取业务单据
            WalletWithdrawInfo walletWithdrawInfo = new WalletWithdraw().GetEntityByBizNo(bizNo);
            // Same not-found rule as WalletCharge: a null record or one with an empty BizNo ends
            // the handler before any template is loaded.
            if (walletWithdrawInfo == null || string.IsNullOrEmpty(walletWithdrawInfo.BizNo)) return;
            string templateContent = GetTemplateContent("WALLETWITHDRAW_NOTIFICATION_MSG");
            string memberID = walletWithdrawInfo.MemberID;
            // The withdrawal record names this field Member_Name, where the charge records use
            // Name.
            string memberName = walletWithdrawInfo.Member_Name;
            string cardNo = walletWithdrawInfo.CardNo;
            string memberMobileNO = walletWithdrawInfo.MobileNo;
            string accountBalance = "";

            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(walletWithdrawInfo.MemberID);
            // Current balance after the withdrawal, read from the member record rather than the
            // withdrawal record.
            accountBalance = member.Account_Balance.ToString("F2");
            templateContent = templateContent.Replace("${MemberName}", memberName);
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(walletWithdrawInfo.Withdraw_Date));
            // Two decimals, e.g. a withdrawal of 20 prints as "20.00".
            templateContent = templateContent.Replace("${WithdrawAmount}", walletWithdrawInfo.Withdraw_Amount.ToString("F2"));
            templateContent = templateContent.Replace("${AccountBalance}", accountBalance);
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", walletWithdrawInfo.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //消费充值
        private void ConsumeCharge(String bizNo)
        {
            //获取业务单据
            ChargeMasterInfo chargeMasterInfo = new ChargeMaster().GetEntityByBizNo(bizNo);
            if (chargeMasterInfo == null || string.IsNullOrEmpty(chargeMasterInfo.BizNo)) return;
            // Stays empty when Charge_Biz_Type matches none of the four types below; the empty
            // text is then signed and sent.
            string templateContent = "";
            string memberID = chargeMasterInfo.MemberID;
            string memberName = chargeMasterInfo.Name;
            string cardNo = chargeMasterInfo.CardNo;
            string memberMobileNO = chargeMasterInfo.MobileNo;
            // Balance and points are read once from the member record and shared by all four
            // branches, whichever one runs.
            string memberAccountBalance = "";
            string memberAccountPoints = "";

            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(chargeMasterInfo.MemberID);
            // Two decimals, e.g. 88.5 becomes "88.50".
            memberAccountBalance = member.Account_Balance.ToString("F2");
            // Points use the default ToString, so no decimal formatting is applied.
            memberAccountPoints = member.Account_Points.ToString();
            // Charge_Biz_Type is stored as a string, so it is compared with the enum's numeric
            // value in text form.
            if (chargeMasterInfo.Charge_Biz_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge).ToString("d"))
            {
                // Normal consumption: shows the amount charged, points given, current points and
                // balance, and the payment type description.
                templateContent = GetTemplateContent("CONSUMECHARGE_NOTIFICATION_MSG"); ;
                templateContent = templateContent.Replace("${MemberName}", memberName);
                templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                // Charges is the value shown as ConsumeAmount, with two decimals.
                templateContent = templateContent.Replace("${ConsumeAmount}", chargeMasterInfo.Charges.ToString("F2"));
                templateContent = templateContent.Replace("${DonatePoints}", chargeMasterInfo.Donate_Points.ToString());
                templateContent = templateContent.Replace("${AccountPoints}", memberAccountPoints);
                templateContent = templateContent.Replace("${AccountBalance}", memberAccountBalance);
                templateContent = templateContent.Replace("${PayTypeName}", chargeMasterInfo.PayType_Desc);
                templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
                templateContent = templateContent.Replace("${ShopName}", chargeMasterInfo.Shop_Name);
                templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            }
            else if (chargeMasterInfo.Charge_Biz_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge).ToString("d"))
            {
                // Point card remaining count is taken from the member's card after the charge.
                MemberPointCardInfo memberPointCardInfo = new MemberPointCard().GetEntity(chargeMasterInfo.Member_PointCardID);
                // Point card consumption: the card name and quantity used come from the charge
                // record, the remaining count from the card record.
                templateContent = GetTemplateContent("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG");
                templateContent = templateContent.Replace("${MemberName}", memberName);
                templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                templateContent = templateContent.Replace("${PointCardName}", chargeMasterInfo.PointCard_Name);
                // The quantity uses the default ToString, with no decimal formatting.
                templateContent = templateContent.Replace("${PointCardConsumeQuantity}", chargeMasterInfo.PointCard_ConsumeQuantity.ToString());
                // A null point card record here throws, and Page_Load ends the request.
                templateContent = templateContent.Replace("${RemanentQuantity}", memberPointCardInfo.PointCard_RemainingCount.ToString());
                templateContent = templateContent.Replace("${DonatePoints}", chargeMasterInfo.Donate_Points.ToString());
                templateContent = templateContent.Replace("${AccountPoints}", memberAccountPoints);
                templateContent = templateContent.Replace("${AccountBalance}", memberAccountBalance);
                templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
                templateContent = templateContent.Replace("${ShopName}", chargeMasterInfo.Shop_Name);
                templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            }
            else if (chargeMasterInfo.Charge_Biz_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge).ToString("d"))
            {
                // Point consumption fills no amount or payment type placeholder, so any such
                // placeholder in this template stays as literal text.
                templateContent = GetTemplateContent("CONSUME_POINT_CHARGE_NOTIFICATION_MSG");
                templateContent = templateContent.Replace("${MemberName}", memberName);
                templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                templateContent = templateContent.Replace("${DonatePoints}", chargeMasterInfo.Donate_Points.ToString());
                templateContent = templateContent.Replace("${AccountPoints}", memberAccountPoints);
                templateContent = templateContent.Replace("${AccountBalance}", memberAccountBalance);
                templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
                templateContent = templateContent.Replace("${ShopName}", chargeMasterInfo.Shop_Name);
                templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            }
            else if (chargeMasterInfo.Charge_Biz_Type == ((int)PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge).ToString("d"))
            {
                // Simple consumption fills the same placeholders as the normal case, only from a
                // different template key.
                templateContent = GetTemplateContent("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG");
                templateContent = templateContent.Replace("${MemberName}", memberName);
                templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                templateContent = templateContent.Replace("${ConsumeAmount}", chargeMasterInfo.Charges.ToString("F2"));
                templateContent = templateContent.Replace("${DonatePoints}", chargeMasterInfo.Donate_Points.ToString());
                templateContent = templateContent.Replace("${AccountPoints}", memberAccountPoints);
                templateContent = templateContent.Replace("${AccountBalance}", memberAccountBalance);
                templateContent = templateContent.Replace("${PayTypeName}", chargeMasterInfo.PayType_Desc);
                templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
                templateContent = templateContent.Replace("${ShopName}", chargeMasterInfo.Shop_Name);
                templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            }

            // Signing is shared by all four branches and also runs when no branch matched.
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //赠送消费项目
        private void DonateChargeItem(String bizNo)
        {
            // Kept in a variable because the same object serves both the record lookup and the
            // item list below.
            ChargeItemDonate chargeItemDonate = new ChargeItemDonate();
            //获取业务单据
            ChargeItemDonateInfo itemDonate = chargeItemDonate.GetEntityByBizNo(bizNo);
            if (itemDonate == null || string.IsNullOrEmpty(itemDonate.BizNo)) return;
            string templateContent = GetTemplateContent("DONATE_CHARGEITEM_NOTIFICATION_MSG");
            string memberID = itemDonate.MemberID;
            string memberName = itemDonate.Name;
            string cardNo = itemDonate.CardNo;
            string memberMobileNO = itemDonate.MobileNo;
            // Built from the item rows below; when the donation has no rows it stays empty and
            // ${DonateItemsDesc} is replaced with nothing.
            string donateItemsDesc = "";

            // Rows are ordered by item RID so the list matches entry order.
            DataTable dt = chargeItemDonate.GetDonateChargeItems(itemDonate.RID, "", "i.RID ASC");
            foreach (DataRow dr in dt.Rows)
            {
                // Each column goes through ToString, so a DBNull value adds an empty piece, e.g. a
                // missing unit gives "Wash(2)".
                string itemName = dr["Item_Name"].ToString();
                string quantity = dr["Quantity"].ToString();
                string unit = dr["Unit"].ToString();

                // Each item gets a leading comma, e.g. ",Wash(2)times,Cut(1)time"; the first comma
                // is removed below.
                donateItemsDesc += "," + itemName + "(" + quantity + ")" + unit;
            }
            // When there are no rows the text stays empty, so Remove is skipped, since removing
            // from an empty string would throw.
            if (!string.IsNullOrEmpty(donateItemsDesc))
            {
                // Drops only the first character, which is the leading comma added in the loop,
                // e.g. ",A(1)x,B(2)y" becomes "A(1)x,B(2)y".
                donateItemsDesc = donateItemsDesc.Remove(0, 1);
            }
            templateContent = templateContent.Replace("${MemberName}", memberName);
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(itemDonate.Operate_Date));
            templateContent = templateContent.Replace("${DonateItemsDesc}", donateItemsDesc);
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", itemDonate.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //赠送赠品
        private void DonateGift(String bizNo)
        {
            // One object serves both the donation record and its gift lines, as in the charge item
            // handler.
            GiftDonate giftdonate = new GiftDonate();
            //获取业务单据
            GiftDonateInfo itemDonate = giftdonate.GetEntityByBizNo(bizNo);
            if (itemDonate == null || string.IsNullOrEmpty(itemDonate.BizNo)) return;
            string templateContent = GetTemplateContent("DONATE_GIFT_NOTIFICATION_MSG");
            string memberID = itemDonate.MemberID;
            string memberName = itemDonate.Name;
            string cardNo = itemDonate.CardNo;
            string memberMobileNO = itemDonate.MobileNo;
            string donateItemsDesc = "";

            // Gift lines are sorted by item RID ascending.
            DataTable dt = giftdonate.GetDonateGiftItems(itemDonate.RID, "", "i.RID ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string itemName = dr["Item_Name"].ToString();
                string quantity = dr["Quantity"].ToString();
                string unit = dr["Unit"].ToString();

                // Same format as the charge item list: name(quantity)unit, joined by commas.
                donateItemsDesc += "," + itemName + "(" + quantity + ")" + unit;
            }
            if (!string.IsNullOrEmpty(donateItemsDesc))
            {
                // Removes the leading comma, as in DonateChargeItem; skipped when there are no
                // gift lines.
                donateItemsDesc = donateItemsDesc.Remove(0, 1);
            }
            templateContent = templateContent.Replace("${MemberName}", memberName);
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(itemDonate.Operate_Date));
            // The gift list uses the same ${DonateItemsDesc} placeholder name as the charge item
            // notice.
            templateContent = templateContent.Replace("${DonateItemsDesc}", donateItemsDesc);
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", itemDonate.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //赠送积分
        private void DonatePoint(String bizNo)
        {
            PointDonate pointDonate = new PointDonate();
            //获取业务单据
            PointDonateInfo itemDonate = pointDonate.GetEntityByBizNo(bizNo);
            if (itemDonate == null || string.IsNullOrEmpty(itemDonate.BizNo)) return;
            string templateContent = GetTemplateContent("DONATE_POINT_NOTIFICATION_MSG");
            string memberID = itemDonate.MemberID;
            string memberName = itemDonate.Name;
            string cardNo = itemDonate.CardNo;
            string memberMobileNO = itemDonate.MobileNo;
            string accountPoints = "";

            // Looked up by the member ID from the donation record to show the member's current
            // point total.
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            accountPoints = member.Account_Points.ToString();
            templateContent = templateContent.Replace("${MemberName}", memberName);
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(itemDonate.Operate_Date));
            // Points given by this donation, shown next to the member's current total in
            // ${AccountPoints}.
            templateContent = templateContent.Replace("${DonatePoints}", itemDonate.Donate_Points.ToString());
            templateContent = templateContent.Replace("${AccountPoints}", accountPoints);
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", itemDonate.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        //赠送优惠劵
        private void DonateVoucher(String bizNo)
        {
            VoucherDonate voucherDonateObj = new VoucherDonate();
            //获取业务单据
            VoucherDonateInfo voucherDonateInfo = voucherDonateObj.GetEntityByBizNo(bizNo);
            if (voucherDonateInfo == null || string.IsNullOrEmpty(voucherDonateInfo.BizNo)) return;

            // The voucher instance is found by the number on the donation record; only its expiry
            // date is used.
            VoucherInstanceInfo voucherInstanceInfo = new Voucher().GetVoucherInstanceEntity(voucherDonateInfo.VoucherNo);
            // A voucher number with no matching instance means nothing is sent, because the expiry
            // date is needed.
            if (voucherInstanceInfo == null || string.IsNullOrEmpty(voucherInstanceInfo.VoucherNo)) return;
            // Loaded only after both the donation and the voucher instance lookups succeed.
            string templateContent = GetTemplateContent("DONATE_VOUCHER_NOTIFICATION_MSG");
            string memberID = voucherDonateInfo.MemberID;
            string memberName = voucherDonateInfo.Name;
            string cardNo = voucherDonateInfo.CardNo;
            string memberMobileNO = voucherDonateInfo.MobileNo;

            templateContent = templateContent.Replace("${MemberName}", memberName);
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(voucherDonateInfo.Operate_Date));
            // Face value comes from the donation record, not the instance, with two decimals, e.g.
            // 10 gives "10.00".
            templateContent = templateContent.Replace("${VoucherFaceValue}", voucherDonateInfo.Face_Value.ToString("F2"));
            // The expiry date is shown to the minute like the other dates.
            templateContent = templateContent.Replace("${VoucherExpireDate}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(voucherInstanceInfo.Voucher_Expire_Date));
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", voucherDonateInfo.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// Sends the gift exchange notice: the exchanged items, the points spent and the member's
        /// current points.
        /// </summary>
        private void GiftExchange(String bizNo)
        {
            // One object serves both the exchange record and its detail lines.
            GiftExchange giftExchangeObj = new GiftExchange();
            //获取业务单据
            GiftExchangeInfo giftExchangeInfo = giftExchangeObj.GetEntityByBizNo(bizNo);
            if (giftExchangeInfo == null || string.IsNullOrEmpty(giftExchangeInfo.BizNo)) return;
            string templateContent = GetTemplateContent("GIFTEXCHANGE_NOTIFICATION_MSG");
            string memberID = giftExchangeInfo.MemberID;
            string memberName = giftExchangeInfo.Name;
            string cardNo = giftExchangeInfo.CardNo;
            string memberMobileNO = giftExchangeInfo.MobileNo;
            string memberAccountPoints = "";
            string giftExchangeItemsDesc = "";

            // Exchange lines are ordered by detail RID.
            DataTable dt = giftExchangeObj.GetExchangeDetailDataList(giftExchangeInfo.RID, "", "d.RID ASC");
            foreach (DataRow dr in dt.Rows)
            {
                string itemName = dr["Item_Name"].ToString();
                string quantity = dr["Quantity"].ToString();
                string unit = dr["Unit"].ToString();

                giftExchangeItemsDesc += "," + itemName + "(" + quantity + ")" + unit;
            }
            // Same leading-comma trim as the donation handlers; skipped when there are no exchange
            // lines.
            if (!string.IsNullOrEmpty(giftExchangeItemsDesc))
            {
                giftExchangeItemsDesc = giftExchangeItemsDesc.Remove(0, 1);
            }
            // Looked up after the item list is built; a null result throws on the next line and
            // ends the request.
            PRINENOR.BizComponents.Member.Entities.Models.MemberBasicInfo member = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            // Points balance after the exchange, read from the member record.
            memberAccountPoints = member.Account_Points.ToString();
            templateContent = templateContent.Replace("${MemberName}", memberName);
            templateContent = templateContent.Replace("${DateTime}", PRINENOR.Utils.DateHelper.GetLongTimeString_PrecisionToMinute(giftExchangeInfo.Operate_Date));
            templateContent = templateContent.Replace("${ExchangeItemsDesc}", giftExchangeItemsDesc);
            // Points spent, with the default ToString and no decimal formatting.
            templateContent = templateContent.Replace("${CostPoints}", giftExchangeInfo.Cost_Points.ToString());
            templateContent = templateContent.Replace("${AccountPoints}", memberAccountPoints);
            templateContent = templateContent.Replace("${CompanyName}", CompanyShortName);
            templateContent = templateContent.Replace("${ShopName}", giftExchangeInfo.Shop_Name);
            templateContent = templateContent.Replace("${Signature}", CompanyShortName);
            AddSignature(ref templateContent);
            //创建消息体
            MemberNotify.MessageInfo messageObj = MemberNotify.MessageInfo.CreateMessage(this.ShopCode, this.ShopName, this.EmployeeID, this.EmployeeName, DateTime.Now, templateContent, memberID, memberName, cardNo, memberMobileNO);

            MemberNotify.BizTransactionNotify(messageObj, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// Returns the stored text for the key; a missing template gives a null record and throws.
        /// </summary>
        private string GetTemplateContent(String templateKey)
        {
            // A fresh lookup on each call with no caching; each handler calls it at most once per
            // request.
            SMSTemplateInfo smsTemplateObj = new SMSTemplate().GetEntity(templateKey);
            // A null Template_Value makes the caller's first Replace throw, which also ends the
            // request.
            return smsTemplateObj.Template_Value;
        }

        /// <summary>
        /// Position "1" puts the signature first and "2" puts it last, in 【】 brackets; any other
        /// value or an empty signature leaves the text as it is.
        /// </summary>
        private void AddSignature(ref string msgContent)
        {
            // Reads the cached settings set in Page_Load; a signature of only spaces is not empty
            // and is still added.
            if (!string.IsNullOrEmpty(settingInfo.Signature))
            {
                // The position is compared as text, so "01" or " 1" selects neither branch.
                if (settingInfo.Signature_Position == "1")
                {
                    // e.g. signature "Shop" and text "Hi" give "【Shop】Hi".
                    msgContent = "【" + settingInfo.Signature + "】" + msgContent;
                }
                else if (settingInfo.Signature_Position == "2")
                {
                    // e.g. signature "Shop" and text "Hi" give "Hi【Shop】".
                    msgContent = msgContent + "【" + settingInfo.Signature + "】";
                }
            }
        }
    }
}
