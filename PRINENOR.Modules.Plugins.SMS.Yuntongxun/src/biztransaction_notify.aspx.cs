/*
 * Turns a finished member business event into a templated SMS and a recorded notification.
 * Page_Load loads the gateway settings into settingInfo, looks up the configured SMS interface's
 * ID and name, and routes on the biztype query value to one handler per event kind, passing bizno.
 * Each handler loads its record, stops quietly if the record is missing, and fills the mobileNos,
 * templateID and paramList fields. It then sends through SMSHelper, formats the template text
 * locally with the same parameters, adds the signature and records the message through
 * MemberNotify.BizTransactionNotify. The gettemplateinfo route instead writes a template's ID and
 * content as JSON.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI;
using PRINENOR.Utils;
using System.Collections.Generic;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Models;

using PRINENOR.Modules.Membershop.Core.Models.Voucher;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using static PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Enums.SMS;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using System.Resources;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business;

using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;
using SMSTemplate = PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business.SMSTemplate;
namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun
{
    public class biztransaction_notify : BasePage
    {
        #region Variables

        /// <summary>
        /// Passed unchanged to every BizTransactionNotify call; the SendSMS result never changes
        /// it.
        /// </summary>
        private string SendStatus = "9";

        /// <summary>
        /// mobileNos, paramList and templateID are per-request state. Each handler fills them
        /// before calling SendSMS, and paramList stays null until a handler branch creates it.
        /// </summary>
        private string mobileNos;

        private List<string> paramList;

        private string templateID;

        private SettingInfo settingInfo;

        /// <summary>
        /// Set in Page_Load from SystemConfig's configured interface ID and that interface's
        /// Interface_Name, then passed to each notification record.
        /// </summary>
        private string SMSInterfaceID;
        private string SMSInterfaceName;
        #endregion
        
        #region PageEvents（页面事件）

        protected void Page_Load(object sender, EventArgs e)
        {
            // bizno is the record key for the chosen handler. For membermanage and memberupgrade
            // it must parse as an int; for gettemplateinfo it is the template key.
            string biztype = Request.QueryString["biztype"];
            string bizNo = Request.QueryString["bizno"];
 
            try
            {
                string cacheKey = "SMS_INTERFACE_YUNTONGXUN_CONFIGINFO";
                // Uses the same cache key and 20-minute sliding entry as SMSHelper's constructor.
                // settingInfo must be set before any handler runs, because AddSignature reads it.
                if (HttpContext.Current.Cache[cacheKey] != null)
                    settingInfo = (SettingInfo)HttpContext.Current.Cache[cacheKey];
                else
                {
                    settingInfo = new Setting().GetEntity();
                    HttpContext.Current.Cache.Insert(cacheKey, settingInfo, null, Cache.NoAbsoluteExpiration,
                                        TimeSpan.FromMinutes(20));
                }


                SMSInterfaceID = SystemConfig.BizConfigInfo.SMS_Interface_ID;
                SMSInterfaceName = null;
                // Runs before the switch, so a failed interface lookup ends the request even for
                // gettemplateinfo.
                PRINENOR.Modules.Membershop.Core.Models.SMS.SMSInterfaceInfo smsInterfaceInfo = new PRINENOR.Modules.Membershop.Core.Business.SMS.SMSInterface().GetEntity(SMSInterfaceID);
                SMSInterfaceName = smsInterfaceInfo.Interface_Name;

                // An unknown or missing biztype falls to default and does nothing.
                switch (biztype)
                {
                    case "membermanage":
                        string actInfo = Request.QueryString["act"];
                        MemberManage(bizNo, actInfo);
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
                    case "gettemplateinfo":
                            try
                            {
                                string id = string.Empty;
                                string content = string.Empty;
                                // bizno serves here as the template key; a key with no row gives
                                // the unfilled entity's ID and value.
                                GetTemplateInfo(bizNo, out id, out content);

                                // The ID and content are placed between quotes as they are: ID
                                // "T1" and content "Hi" give
                                // {"result_code":"ok","result_msg":"ok","templateID":"T1","templateContent":"Hi"}.
                                Response.Write ("{\"result_code\":\"ok\",\"result_msg\":\"ok\",\"templateID\":\""+ id+"\",\"templateContent\":\"" + content + "\"}");

                                Response.End();
                            }
                            catch (System.Threading.ThreadAbortException) { }
                            catch (Exception ex1)
                            {

                                Response.Write("{\"result_code\":\"error\",\"result_msg\":\"" + ex1.Message + "\"}");
                                Response.End();
                            }

                        break;
                    default:

                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure in the settings, the interface lookup or a handler ends the response
                // with no output. A handler that fails after SendSMS leaves that SMS sent but no
                // notification recorded.
                Response.End();
            }

        }
        #endregion
        #region Function

        /// <summary>
        /// Handles membermanage. logID is the key-info history RID, and act picks one of four
        /// templates: changecard, changelevel, freeze or unfreeze. Each parameter list starts with
        /// the name and operate time and ends with the shop name.
        /// </summary>
        private void MemberManage(string logID, string act)
        {
            // int.Parse throws on a null or non-numeric bizno, and Page_Load's catch turns that
            // into an empty response.
            MemberKeyInfoHistoryInfo info = BizComponents.Member.API.Member.GetMemberKeyInfoHistoryEntity(int.Parse(logID));
            // A missing history entry, or one with RID 0, ends the handler before anything is
            // sent.
            if (info == null || info.RID == 0)
                return;

            MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(info.MemberID);

            string msgContent = "";
            string MemberID = info.MemberID;
            string Name = memberInfo.MemberName;
            string CardNo = memberInfo.CardNo;
            string MobileNo = memberInfo.MobileNo;

            this.mobileNos = MobileNo;

            if (act == "changecard")
            {
                GetTemplateInfo("MEMBER_CHANGECARD_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                // The operate time is formatted by DateHelper to minute precision, as in every
                // handler below.
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(info.Operate_Date));
                paramList.Add(info.New_Value);
                paramList.Add(info.Shop_Name);
            }
            else if (act == "changelevel")
            {
                // changelevel sends both the old and new level values from the history entry, so
                // its template takes five parameters.
                string oldLevel = info.Old_Value;
                string newLevel = info.New_Value;
                GetTemplateInfo("MEMBER_CHANGELEVEL_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(info.Operate_Date));
                paramList.Add(oldLevel);
                paramList.Add(newLevel);
                paramList.Add(info.Shop_Name);
            }
            else if (act == "freeze")
            {
                GetTemplateInfo("MEMBER_FREEZE_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(info.Operate_Date));
                paramList.Add(info.Shop_Name);
            }
            else if (act == "unfreeze")
            {

                GetTemplateInfo("MEMBER_UNFREEZE_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(info.Operate_Date));
                paramList.Add(info.Shop_Name);
            }

            // Any other act leaves paramList null, so this line throws and Page_Load's catch ends
            // the request with nothing sent. The SendSMS return value is not read.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            // The SMS itself goes out by template ID with paramList as it stood. For the stored
            // copy, an empty item goes in at index 0 so that {1} in the template text maps to the
            // first parameter. For changecard, [name, time, card, shop] becomes ["", name, time,
            // card, shop], so {3} is the new card value.
            paramList.Insert(0, "");

            // string.Format throws FormatException if the stored template text names a placeholder
            // past the list, such as {5} with the five changecard items, whose indexes stop at 4.
            msgContent = string.Format(msgContent, paramList.ToArray());

            // The signature goes only on this stored copy, not on what SendSMS sent.
            AddSignature(ref msgContent);

            // ShopCode, ShopName, EmployeeID and EmployeeName come from BasePage; the member
            // fields come from the looked-up member.
            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                MemberID, Name, CardNo, MobileNo);

            // Records the message under the configured interface with SendStatus, whatever SendSMS
            // returned.
            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 会员升级
        /// </summary>
        private void MemberUpgrade(string logID)
        {
            MemberLevelChangeLogInfo logEntity = BizComponents.Member.API.Member.GetMemberLevelChangedLogEntity(int.Parse(logID));

            if (logEntity == null || logEntity.RID == 0)
                return;

            MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(logEntity.MemberID);

            string msgContent = "";
            string MemberID = logEntity.MemberID;
            string Name = memberInfo.MemberName;
            string CardNo = memberInfo.CardNo;
            string MobileNo = memberInfo.MobileNo;

            this.mobileNos = MobileNo;

            string newLevel = logEntity.New_Level_Name;

            GetTemplateInfo("MEMBER_LEVELUPGRADE_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(logEntity.Change_Date));
            paramList.Add(newLevel);
            paramList.Add(logEntity.Shop_Name);

            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 储值
        /// </summary>
        private void WalletCharge(string bizNo)
        {

            WalletChargeInfo walletChargeInfo = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge().GetEntityByBizNo(bizNo);

            // A record with an empty BizNo counts as not found, the same as null.
            if (walletChargeInfo == null || string.IsNullOrEmpty(walletChargeInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = walletChargeInfo.MemberID;
            string Name = walletChargeInfo.Name;
            string CardNo = walletChargeInfo.CardNo;
            string MobileNo = walletChargeInfo.MobileNo;

            string balance = "";

            this.mobileNos = MobileNo;

            MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(MemberID);
            // The balance is read from the member record at send time, not from the charge record,
            // and is shown with two decimals: 123.456 becomes "123.46".
            balance = memberInfo.Account_Balance.ToString("F2");

            GetTemplateInfo("WALLETCHARGE_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(walletChargeInfo.Charge_Date));
            paramList.Add(walletChargeInfo.Charge_Amount.ToString("F2"));
            paramList.Add(walletChargeInfo.Pay_Amount.ToString("F2"));
            paramList.Add(walletChargeInfo.Donate_Amount.ToString("F2"));
            paramList.Add(balance);
            paramList.Add(walletChargeInfo.Shop_Name);


            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// Handles walletwithdraw the same way as WalletCharge, sending the withdraw time and
        /// amount, the member's current balance and the shop.
        /// </summary>
        private void WalletWithdraw(string bizNo)
        {

            WalletWithdrawInfo walletWithdrawInfo = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletWithdraw().GetEntityByBizNo(bizNo);

            if (walletWithdrawInfo == null || string.IsNullOrEmpty(walletWithdrawInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = walletWithdrawInfo.MemberID;
            // The name comes from Member_Name here, while the other records use Name.
            string Name = walletWithdrawInfo.Member_Name;
            string CardNo = walletWithdrawInfo.CardNo;
            string MobileNo = walletWithdrawInfo.MobileNo;

            string balance = "";

            this.mobileNos = MobileNo;

            MemberBasicInfo member = BizComponents.Member.API.Member.GetEntity(MemberID);
            balance = member.Account_Balance.ToString("F2");

            GetTemplateInfo("WALLETWITHDRAW_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(walletWithdrawInfo.Withdraw_Date));
            paramList.Add(walletWithdrawInfo.Withdraw_Amount.ToString("F2"));
            paramList.Add(balance);
            paramList.Add(walletWithdrawInfo.Shop_Name);


            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 消费充值
        /// </summary>
        private void ConsumeCharge(string bizNo)
        {
            ChargeMasterInfo chargeMasterInfo = new PRINENOR.Modules.Membershop.Core.Business.Consume.ChargeMaster().GetEntityByBizNo(bizNo);

            if (chargeMasterInfo == null || string.IsNullOrEmpty(chargeMasterInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = chargeMasterInfo.MemberID;
            string Name = chargeMasterInfo.Name;
            string CardNo = chargeMasterInfo.CardNo;
            string MobileNo = chargeMasterInfo.MobileNo;

            string balance = "";
            string points = "";

            this.mobileNos = MobileNo;

            MemberBasicInfo member = BizComponents.Member.API.Member.GetEntity(MemberID);

            // Balance and points are the member's current values, read once and shared by the
            // branches that show them.
            balance = member.Account_Balance.ToString("F2");
            points = member.Account_Points.ToString();

            // Charge_Biz_Type holds the enum value as a decimal string, so each branch compares
            // against ToString("d"), the number's digits rather than its name.
            if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalConsumeCharge.ToString("d"))
            {
                GetTemplateInfo("CONSUMECHARGE_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                paramList.Add(chargeMasterInfo.Charges.ToString("F2"));
                paramList.Add(chargeMasterInfo.PayType_Desc);
                paramList.Add(chargeMasterInfo.Donate_Points.ToString());
                paramList.Add(balance);
                paramList.Add(points);
                paramList.Add(chargeMasterInfo.Shop_Name);
            }
            else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.PointCardConsumeCharge.ToString("d"))
            {

                // Only the point-card branch reads the member's point card, for
                // PointCard_RemainingCount; the used quantity comes from the charge record.
                MemberPointCardInfo pointCard = new PRINENOR.Modules.Membershop.Core.Business.MemberPointCard().GetEntity(chargeMasterInfo.Member_PointCardID);
                GetTemplateInfo("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                paramList.Add(chargeMasterInfo.PointCard_Name);
                paramList.Add(chargeMasterInfo.PointCard_ConsumeQuantity.ToString());
                paramList.Add(pointCard.PointCard_RemainingCount.ToString());
                paramList.Add(chargeMasterInfo.Donate_Points.ToString());
                paramList.Add(points);
                paramList.Add(chargeMasterInfo.Shop_Name);
            }
            else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.NormalPointConsumeCharge.ToString("d"))
            {
                GetTemplateInfo("CONSUME_POINT_CHARGE_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                paramList.Add(chargeMasterInfo.Donate_Points.ToString());
                paramList.Add(balance);
                paramList.Add(points);
                paramList.Add(chargeMasterInfo.Shop_Name);
            }
            else if (chargeMasterInfo.Charge_Biz_Type == ChargeBizType.SimpleConsumeCharge.ToString("d"))
            {
                GetTemplateInfo("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG", out this.templateID, out msgContent);
                paramList = new List<string>();

                paramList.Add(Name);
                paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(chargeMasterInfo.Operate_Date));
                paramList.Add(chargeMasterInfo.Charges.ToString("F2"));
                paramList.Add(chargeMasterInfo.PayType_Desc);
                paramList.Add(chargeMasterInfo.Donate_Points.ToString());
                paramList.Add(balance);
                paramList.Add(points);
                paramList.Add(chargeMasterInfo.Shop_Name);
            }

            // A Charge_Biz_Type that matches none of the four branches leaves paramList null, so
            // this throws and the request ends with nothing sent.
            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 消费赠送，赠送消费项目
        /// </summary>
        private void DonateChargeItem(string bizNo)
        {
            ChargeItemDonate bLL = new ChargeItemDonate();

            ChargeItemDonateInfo donateInfo = bLL.GetEntityByBizNo(bizNo);

            if (donateInfo == null || string.IsNullOrEmpty(donateInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = donateInfo.MemberID;
            string Name = donateInfo.Name;
            string CardNo = donateInfo.CardNo;
            string MobileNo = donateInfo.MobileNo;

            string itemList = "";

            this.mobileNos = MobileNo;

            // An empty filter takes every item of this donation, ordered by i.RID ascending.
            DataTable items = bLL.GetDonateChargeItems(donateInfo.RID, "", "i.RID ASC");

            foreach (DataRow row in items.Rows)
            {
                string name = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();

                // Each row adds ",name(quantity)unit". Rows A,2,pcs and B,1,box give
                // ",A(2)pcs,B(1)box", and the Remove below drops the leading comma.
                itemList += "," + name + "(" + quantity + ")" + unit;
            }

            // With no item rows the list stays empty and is sent as an empty parameter.
            if (!string.IsNullOrEmpty(itemList))
                itemList = itemList.Remove(0, 1);

            GetTemplateInfo("DONATE_CHARGEITEM_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(donateInfo.Operate_Date));
            paramList.Add(itemList);
            paramList.Add(donateInfo.Shop_Name);

            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                            EmployeeID,
                            EmployeeName,
                            DateTime.Now,
                            msgContent,
                            MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 消费赠送，赠送礼品
        /// </summary>
        private void DonateGift(string bizNo)
        {
            GiftDonate bLL = new GiftDonate();

            GiftDonateInfo donateInfo = bLL.GetEntityByBizNo(bizNo);

            if (donateInfo == null || string.IsNullOrEmpty(donateInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = donateInfo.MemberID;
            string Name = donateInfo.Name;
            string CardNo = donateInfo.CardNo;
            string MobileNo = donateInfo.MobileNo;

            string itemList = "";

            this.mobileNos = MobileNo;

            DataTable items = bLL.GetDonateGiftItems(donateInfo.RID, "", "i.RID ASC");

            foreach (DataRow row in items.Rows)
            {
                string name = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();

                itemList += "," + name + "(" + quantity + ")" + unit;
            }

            if (!string.IsNullOrEmpty(itemList))
                itemList = itemList.Remove(0, 1);

            GetTemplateInfo("DONATE_GIFT_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(donateInfo.Operate_Date));
            paramList.Add(itemList);
            paramList.Add(donateInfo.Shop_Name);

            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                            EmployeeID,
                            EmployeeName,
                            DateTime.Now,
                            msgContent,
                            MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 消费赠送，赠送积分
        /// </summary>
        private void DonatePoint(string bizNo)
        {
            PointDonate bLL = new PointDonate();

            PointDonateInfo donateInfo = bLL.GetEntityByBizNo(bizNo);

            if (donateInfo == null || string.IsNullOrEmpty(donateInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = donateInfo.MemberID;
            string Name = donateInfo.Name;
            string CardNo = donateInfo.CardNo;
            string MobileNo = donateInfo.MobileNo;

            string balance = "";

            this.mobileNos = MobileNo;

            MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(MemberID);
            // balance holds the member's Account_Points here, not a money amount.
            balance = memberInfo.Account_Points.ToString();

            GetTemplateInfo("DONATE_POINT_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(donateInfo.Operate_Date));
            paramList.Add(donateInfo.Donate_Points.ToString());
            paramList.Add(balance);
            paramList.Add(donateInfo.Shop_Name);

            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                EmployeeID,
                EmployeeName,
                DateTime.Now,
                msgContent,
                MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 消费赠送，赠送代金券
        /// </summary>
        private void DonateVoucher(string bizNo)
        {
            VoucherDonate bLL = new VoucherDonate();

            VoucherDonateInfo donateInfo = bLL.GetEntityByBizNo(bizNo);

            if (donateInfo == null || string.IsNullOrEmpty(donateInfo.BizNo))
                return;

            PRINENOR.Modules.Membershop.Core.Models.Voucher.VoucherInstanceInfo voucherInfo = new PRINENOR.Modules.Membershop.Core.Business.Voucher.Voucher().GetVoucherInstanceEntity(donateInfo.VoucherNo);
            // A missing voucher instance stops the handler before any template lookup or send.
            if (voucherInfo == null || string.IsNullOrEmpty(voucherInfo.VoucherNo))
                return;

            string msgContent = "";

            string MemberID = donateInfo.MemberID;
            string Name = donateInfo.Name;
            string CardNo = donateInfo.CardNo;
            string MobileNo = donateInfo.MobileNo;

            this.mobileNos = MobileNo;

            GetTemplateInfo("DONATE_VOUCHER_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(donateInfo.Operate_Date));
            paramList.Add(donateInfo.Face_Value.ToString("F2"));
            // The expiry is formatted by the same minute-precision helper as the operate time.
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(voucherInfo.Voucher_Expire_Date));
            paramList.Add(donateInfo.Shop_Name);

            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                            EmployeeID,
                            EmployeeName,
                            DateTime.Now,
                            msgContent,
                            MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        /// <summary>
        /// 积分兑换消费项目
        /// </summary>
        private void GiftExchange(string bizNo)
        {
            GiftExchange bll = new GiftExchange();
            GiftExchangeInfo exchangeInfo = bll.GetEntityByBizNo(bizNo);

            if (exchangeInfo == null || string.IsNullOrEmpty(exchangeInfo.BizNo))
                return;

            string msgContent = "";

            string MemberID = exchangeInfo.MemberID;
            string Name = exchangeInfo.Name;
            string CardNo = exchangeInfo.CardNo;
            string MobileNo = exchangeInfo.MobileNo;
            string points = "";
            string itemList = "";

            this.mobileNos = MobileNo;

            DataTable items = bll.GetExchangeDetailDataList(exchangeInfo.RID, "", "d.RID ASC");

            foreach (DataRow row in items.Rows)
            {
                string name = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();

                itemList += "," + name + "(" + quantity + ")" + unit;
            }

            if (!string.IsNullOrEmpty(itemList))
                itemList = itemList.Remove(0, 1);

            // The point total is read from the member record at send time, not from the exchange
            // record.
            MemberBasicInfo memberInfo = BizComponents.Member.API.Member.GetEntity(MemberID);
            points = memberInfo.Account_Points.ToString();

            GetTemplateInfo("GIFTEXCHANGE_NOTIFICATION_MSG", out this.templateID, out msgContent);
            paramList = new List<string>();

            paramList.Add(Name);
            paramList.Add(DateHelper.GetLongTimeString_PrecisionToMinute(exchangeInfo.Operate_Date));
            paramList.Add(itemList);
            paramList.Add(exchangeInfo.Cost_Points.ToString());
            paramList.Add(points);
            paramList.Add(exchangeInfo.Shop_Name);

            SMSHelper.Instance().SendSMS(mobileNos, templateID, paramList.ToArray());

            paramList.Insert(0, "");

            msgContent = string.Format(msgContent, paramList.ToArray());

            AddSignature(ref msgContent);

            var message = PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName,
                            EmployeeID,
                            EmployeeName,
                            DateTime.Now,
                            msgContent,
                            MemberID, Name, CardNo, MobileNo);

            PRINENOR.Modules.Membershop.Core.Business.Notification.MemberNotify.BizTransactionNotify(message, SMSInterfaceID, SMSInterfaceName, SendStatus, true);
        }

        

        /// <summary>
        /// 获取短信模板信息
        /// </summary>
        private void GetTemplateInfo(string templateKey, out string templateID, out string templateValue)
        {
            SMSTemplateInfo template = new SMSTemplate().GetEntity(templateKey);
            templateID = template.Template_ID;
            templateValue = template.Template_Value;
        }

        /// <summary>
        /// 添加短信签名
        /// </summary>
        private void AddSignature(ref string msgContent)
        {
            // Position "1" puts the signature in 【】 in front and "2" puts it at the end: signature
            // S on text T gives 【S】T or T【S】. Any other position, or an empty signature, leaves T
            // unchanged.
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
