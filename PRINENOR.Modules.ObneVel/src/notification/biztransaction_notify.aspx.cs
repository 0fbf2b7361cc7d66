/*
 * Builds and sends a member notification for a completed business transaction. Page_Load reads
 * biztype and bizno from the query string and dispatches to one handler per transaction kind. Each
 * handler loads its record, returns without sending if the record does not resolve, and fetches a
 * template through GetTemplateContent. It then fills the template's {Placeholder} tokens with
 * record and member data and hands the text, with the page's shop and employee fields, to
 * MemberNotify.BizTransactionNotify. GetTemplateContent chooses between built-in strings and
 * SMSTemplate values based on SoftInfo.SoftLevel, and any exception thrown in a handler is caught
 * in Page_Load, which ends the response.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business.Charge;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Notification;
using PRINENOR.Modules.ObneVel.Core.Business.Voucher;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Charge;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.WebBase;
using Business = PRINENOR.Modules.ObneVel.Core.Business;

namespace PRINENOR.Modules.ObneVel.notification
{
    public partial class biztransaction_notify : BasePage
    {
        /// <summary>
        /// At most one handler runs per request, chosen by biztype, and bizno is handed to it
        /// unchanged as its lookup key.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // QueryString returns null for an absent key, and a null biztype matches no case
            // below, so such a request sends nothing.
            string bizType = Request.QueryString["biztype"];
            // Most handlers treat bizno as a business number for a GetEntityByBizNo lookup.
            // MemberManage instead parses it as the integer id of a history row.
            string bizNo = Request.QueryString["bizno"];

            // The try covers every handler. Any exception inside one, such as int.Parse rejecting
            // a non-numeric bizno in MemberManage, reaches the catch, which only calls
            // Response.End.
            try
            {
                // Matching is exact and case-sensitive, so a value like "WalletCharge" falls
                // through every case and no notification is sent.
                switch (bizType)
                {
                    // Member changes need an extra act query value to pick the template, and bizno
                    // here is a MemberKeyInfoHistory row id rather than a business number.
                    case "membermanage":
                        // act may be null when absent; MemberManage then matches none of its
                        // branches.
                        string act = this.Request.QueryString["act"];
                        this.MemberManage(bizNo, act);
                        break;
                    case "walletcharge":
                        this.WalletCharge(bizNo);
                        break;
                    case "walletwithdraw":
                        this.WalletWithdraw(bizNo);
                        break;
                    case "consumecharge":
                        this.ConsumeCharge(bizNo);
                        break;
                    case "donatechargeitem":
                        this.DonateChargeItem(bizNo);
                        break;
                    case "donategift":
                        this.DonateGift(bizNo);
                        break;
                    case "donatepoint":
                        this.DonatePoint(bizNo);
                        break;
                    case "donatevoucher":
                        this.DonateVoucher(bizNo);
                        break;
                    case "giftexchange":
                        this.GiftExchange(bizNo);
                        break;
                }
            }
            catch (Exception) { Response.End(); }
        }

        /// <summary>
        /// Notifies a member of a card replacement, level change, freeze or unfreeze recorded in a
        /// key-info history row. The row supplies the old and new values and the shop name, while
        /// the member's name, card number and mobile number come from the member record. int.Parse
        /// throws on a null or non-numeric logID, and Page_Load catches that.
        /// </summary>
        private void MemberManage(string logID, string act)
        {
            Business.MemberKeyInfoHistory bll = new Business.MemberKeyInfoHistory();
            MemberKeyInfoHistoryInfo keyInfoEntity = bll.GetEntity(int.Parse(logID));
            // A null row or one whose RID is 0 counts as not found, and the method returns without
            // sending anything.
            if (keyInfoEntity == null || keyInfoEntity.RID == 0)
            {
                return;
            }

            Business.Member _bllMember = new Business.Member();
            MemberBasicInfo basicInfo = _bllMember.GetEntity(keyInfoEntity.MemberID);
            // actMsg starts empty. If act matches none of the four branches it stays empty, every
            // Replace below leaves it empty, and the empty text is still passed to
            // BizTransactionNotify.
            string actMsg = "";
            string memberID = keyInfoEntity.MemberID;
            string memberName = basicInfo.MemberName;
            string cardNo = basicInfo.CardNo;
            string mobileNo = basicInfo.MobileNo;

            // Each branch only loads its template and fills its own specific tokens; the tokens
            // shared by all four acts are filled once after the chain.
            if (act == "changecard")
            {
                actMsg = this.GetTemplateContent("MEMBER_CHANGECARD_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店办理了补卡业务，新卡号为：{NewCardNo}，特此通知！--{CompanyName}{ShopName}";
                // For a card change the row's New_Value is the new card number. If it is null,
                // String.Replace treats it as empty and the token is simply removed.
                actMsg = actMsg.Replace("{NewCardNo}", keyInfoEntity.New_Value);
            }
            else if (act == "changelevel")
            {
                // For a level change the row stores level names directly in Old_Value and
                // New_Value, so no lookup by level id is needed before inserting them.
                string oldLevelName = keyInfoEntity.Old_Value;
                string newLevelName = keyInfoEntity.New_Value;
                actMsg = this.GetTemplateContent("MEMBER_CHANGELEVEL_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}由【{OldLevelName}】变更为【{NewLevelName}】，特此通知！--{CompanyName}{ShopName}";
                actMsg = actMsg.Replace("{OldLevelName}", oldLevelName);
                actMsg = actMsg.Replace("{NewLevelName}", newLevelName);
            }
            else if (act == "freeze")
            {
                actMsg = this.GetTemplateContent("MEMBER_FREEZE_NOTIFICATION_MSG");//"尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被挂失，特此通知！--{CompanyName}{ShopName}";
            }
            else if (act == "unfreeze")
            {
                actMsg = this.GetTemplateContent("MEMBER_UNFREEZE_NOTIFICATION_MSG");//"尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被取消挂失，特此通知！--{CompanyName}{ShopName}";
            }

            actMsg = actMsg.Replace("{MemberName}", memberName);
            // Unlike the other handlers, which print the transaction's own date, this prints the
            // time of sending, since no date from the history row is read.
            actMsg = actMsg.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(DateTime.Now));
            actMsg = actMsg.Replace("{CompanyName}", CompanyName);
            // {ShopName} takes the history row's Shop_Name. The ShopName passed to CreateMessage
            // below is the page-level value, and the two need not match.
            actMsg = actMsg.Replace("{ShopName}", keyInfoEntity.Shop_Name);

            // CreateMessage takes the sender context first (page shop code and name, employee id
            // and name, send time), then the text, then the member's id, name, card number and
            // mobile number. Every handler uses this same argument order.
            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       actMsg, memberID, memberName, cardNo, mobileNo);
            // Each handler ends with this same call passing true, so a change to how notices are
            // dispatched affects every transaction kind at once.
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a wallet top-up. The pay, donated and total amounts come from the charge
        /// record, and the balance comes from the member record at send time.
        /// </summary>
        private void WalletCharge(string bizNo)
        {
            Business.Charge.WalletCharge _wallet = new Business.Charge.WalletCharge();
            WalletChargeInfo wallet = _wallet.GetEntityByBizNo(bizNo);
            // A null record or one with an empty BizNo means the number did not resolve, so
            // nothing is sent.
            if (wallet == null || string.IsNullOrEmpty(wallet.BizNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("WALLETCHARGE_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店充值{PayAmount}元，赠送{DonateAmount}元，合计充值{ChargeAmount}元，当前账户余额为：{AccountBalance}，感谢您对本店的支持！--{CompanyName}{ShopName}";
            string memberID = wallet.MemberID;
            string memberName = wallet.Name;
            string cardNo = wallet.CardNo;
            string mobileNo = wallet.MobileNo;

            // The balance is not stored on the charge record; it is read from the member when the
            // notice is built. Any transaction posted in between is already reflected in the
            // printed figure.
            decimal balance = 0M;
            string balanceStr = "";
            Business.Member _mb = new Business.Member();
            MemberBasicInfo mb = _mb.GetEntity(memberID);
            balance = mb.Account_Balance;
            // "F2" rounds to two decimals using the current culture, so 12.5 prints as "12.50" and
            // 3.456 as "3.46".
            balanceStr = balance.ToString("F2");

            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(wallet.Charge_Date));
            notifyMessage = notifyMessage.Replace("{PayAmount}", wallet.Pay_Amount.ToString("F2"));
            notifyMessage = notifyMessage.Replace("{DonateAmount}", wallet.Donate_Amount.ToString("F2"));
            // Charge_Amount is printed as stored; nothing here adds Pay_Amount and Donate_Amount
            // to produce it.
            notifyMessage = notifyMessage.Replace("{ChargeAmount}", wallet.Charge_Amount.ToString("F2"));
            notifyMessage = notifyMessage.Replace("{AccountBalance}", balanceStr);
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            // The record's Shop_Name is used here, so the text names the shop where the charge was
            // made rather than the page's shop.
            notifyMessage = notifyMessage.Replace("{ShopName}", wallet.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a wallet withdrawal, following the same steps as WalletCharge but with a single
        /// withdrawn amount plus the current balance.
        /// </summary>
        private void WalletWithdraw(string bizNo)
        {
            Business.Charge.WalletWithdraw _wallet = new Business.Charge.WalletWithdraw();
            WalletWithdrawInfo wallet = _wallet.GetEntityByBizNo(bizNo);
            // A null record or an empty BizNo stops the method before any template is loaded.
            if (wallet == null || string.IsNullOrEmpty(wallet.BizNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("WALLETWITHDRAW_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店提现{WithdrawAmount}元，当前账户余额为：{AccountBalance}，特此通知！--{CompanyName}{ShopName}";
            string memberID = wallet.MemberID;
            string memberName = wallet.Name;
            string cardNo = wallet.CardNo;
            string mobileNo = wallet.MobileNo;

            decimal balance = 0M;
            string balanceStr = "";
            Business.Member _mb = new Business.Member();
            MemberBasicInfo mb = _mb.GetEntity(memberID);
            // As with top-ups, the balance is the member's current value at send time, not a
            // figure saved with the withdrawal.
            balance = mb.Account_Balance;
            balanceStr = balance.ToString("F2");


            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            // The printed date is the withdrawal's own Withdraw_Date, not the send time.
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(wallet.Withdraw_Date));
            notifyMessage = notifyMessage.Replace("{WithdrawAmount}", wallet.Withdraw_Amount.ToString("F2"));
            notifyMessage = notifyMessage.Replace("{AccountBalance}", balanceStr);
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", wallet.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a consumption charge. The record's Charge_Biz_Type selects one of four
        /// templates, each filled from the charge master record plus the member's current balance
        /// and points.
        /// </summary>
        private void ConsumeCharge(string bizNo)
        {
            Business.Consume.ChargeMaster _cm = new Business.Consume.ChargeMaster();
            ChargeMasterInfo cm = _cm.GetEntityByBizNo(bizNo);
            // An unresolved number returns here, before the member record is loaded.
            if (cm == null || string.IsNullOrEmpty(cm.BizNo))
            {
                return;
            }

            // This stays empty when Charge_Biz_Type matches none of the four enum values checked
            // below, and the empty text is still sent.
            string notifyMessage = "";
            string memberID = cm.MemberID;
            string memberName = cm.Name;
            string cardNo = cm.CardNo;
            string mobileNo = cm.MobileNo;

            decimal balance = 0M;
            string balanceStr = "";
            int points = 0;
            string pointsStr = "";
            // Balance and points are fetched for every type, even when the chosen default template
            // shows only one of them. Replacing a token the template lacks is a no-op, so a
            // configured template that does include it still gets a value.
            Business.Member _mb = new Business.Member();
            MemberBasicInfo mb = _mb.GetEntity(memberID);
            balance = mb.Account_Balance;
            balanceStr = balance.ToString("F2");
            points = mb.Account_Points;
            pointsStr = points.ToString();

            // Charge_Biz_Type is a string compared against ToString("d") of the enum member, which
            // yields the member's numeric value as decimal digits. Stored codes must therefore be
            // that digit text; a stored member name would match no branch.
            if (cm.Charge_Biz_Type == Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge.ToString("d"))
            {
                notifyMessage = this.GetTemplateContent("CONSUMECHARGE_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
                notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(cm.Operate_Date));
                // Charges is printed as the consumption amount with two decimals.
                notifyMessage = notifyMessage.Replace("{ConsumeAmount}", cm.Charges.ToString("F2"));
                notifyMessage = notifyMessage.Replace("{DonatePoints}", cm.Donate_Points.ToString());
                notifyMessage = notifyMessage.Replace("{AccountPoints}", pointsStr);
                notifyMessage = notifyMessage.Replace("{AccountBalance}", balanceStr);
                // PayType_Desc is inserted as the stored description text, with no lookup from a
                // pay type code.
                notifyMessage = notifyMessage.Replace("{PayTypeName}", cm.PayType_Desc);
                notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
                notifyMessage = notifyMessage.Replace("{ShopName}", cm.Shop_Name);
            }
            else if (cm.Charge_Biz_Type == Core.Enums.ConsumeCharge.ChargeBizType.PointCardConsumeCharge.ToString("d"))
            {
                // The count-card branch reports the card name and the quantity deducted instead of
                // an amount and pay type. The {AccountBalance} replacement stays in case a
                // configured template uses it.
                notifyMessage = this.GetTemplateContent("CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费（计次卡：{PointCardName}，划次数量：{PointCardConsumeQuantity}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
                notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(cm.Operate_Date));
                notifyMessage = notifyMessage.Replace("{PointCardName}", cm.PointCard_Name);
                // PointCard_ConsumeQuantity is printed with default ToString, so no decimal
                // formatting is applied.
                notifyMessage = notifyMessage.Replace("{PointCardConsumeQuantity}", cm.PointCard_ConsumeQuantity.ToString());
                notifyMessage = notifyMessage.Replace("{DonatePoints}", cm.Donate_Points.ToString());
                notifyMessage = notifyMessage.Replace("{AccountPoints}", pointsStr);
                notifyMessage = notifyMessage.Replace("{AccountBalance}", balanceStr);
                notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
                notifyMessage = notifyMessage.Replace("{ShopName}", cm.Shop_Name);
            }
            else if (cm.Charge_Biz_Type == Core.Enums.ConsumeCharge.ChargeBizType.NormalPointConsumeCharge.ToString("d"))
            {
                // This branch's default text has no card name or amount; only donated points,
                // balance and points are filled.
                notifyMessage = this.GetTemplateContent("CONSUME_POINT_CHARGE_NOTIFICATION_MSG");//"尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费，赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
                notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(cm.Operate_Date));
                notifyMessage = notifyMessage.Replace("{DonatePoints}", cm.Donate_Points.ToString());
                notifyMessage = notifyMessage.Replace("{AccountPoints}", pointsStr);
                notifyMessage = notifyMessage.Replace("{AccountBalance}", balanceStr);
                notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
                notifyMessage = notifyMessage.Replace("{ShopName}", cm.Shop_Name);
            }
            else if (cm.Charge_Biz_Type == Core.Enums.ConsumeCharge.ChargeBizType.SimpleConsumeCharge.ToString("d"))
            {
                // The simple branch fills the same tokens as the normal branch. Its default text
                // omits the balance, but the replacement still applies if a configured template
                // has it.
                notifyMessage = this.GetTemplateContent("CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
                notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(cm.Operate_Date));
                notifyMessage = notifyMessage.Replace("{ConsumeAmount}", cm.Charges.ToString("F2"));
                notifyMessage = notifyMessage.Replace("{DonatePoints}", cm.Donate_Points.ToString());
                notifyMessage = notifyMessage.Replace("{AccountPoints}", pointsStr);
                notifyMessage = notifyMessage.Replace("{AccountBalance}", balanceStr);
                notifyMessage = notifyMessage.Replace("{PayTypeName}", cm.PayType_Desc);
                notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
                notifyMessage = notifyMessage.Replace("{ShopName}", cm.Shop_Name);
            }

            // Whichever branch ran, or none, the message is built and sent the same way.
            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a member of charge items donated to them. It lists every item row of the
        /// donation, found by the donation's RID, in one comma-separated description.
        /// </summary>
        private void DonateChargeItem(string bizNo)
        {
            Business.Goods.Donate _donate = new Business.Goods.Donate();
            DonateInfo donate = _donate.GetEntityByBizNo(bizNo);
            // A null record or an empty BizNo means no matching donation, so nothing is sent.
            if (donate == null || string.IsNullOrEmpty(donate.BizNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("DONATE_CHARGEITEM_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}";
            string memberID = donate.MemberID;
            string memberName = donate.Name;
            string cardNo = donate.CardNo;
            string mobileNo = donate.MobileNo;
            string donateItems = "";

            // Item rows are read with an empty filter and ordered by i.RID ascending, so the
            // listed order follows the item rows' ids.
            DataTable dtDonateItems = _donate.GetDonateChargeItems(donate.RID, "", "i.RID ASC");
            foreach (DataRow row in dtDonateItems.Rows)
            {
                string itemName = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();
                // Each row is rendered as name(quantity)unit with a leading comma. For rows
                // ("Wash","2","times") and ("Tea","1","cup") the loop builds
                // ",Wash(2)times,Tea(1)cup".
                donateItems += "," + itemName + "(" + quantity + ")" + unit;
            }
            if (!string.IsNullOrEmpty(donateItems))
            {
                // Removing the first character drops the leading comma, giving
                // "Wash(2)times,Tea(1)cup". The guard skips this for zero rows, because
                // Remove(0,1) throws on an empty string.
                donateItems = donateItems.Remove(0, 1);
            }

            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(donate.Operate_Date));
            // With no item rows, the description is empty and the token is replaced with nothing.
            notifyMessage = notifyMessage.Replace("{DonateItemsDesc}", donateItems);
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", donate.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a member of donated gifts, building the item list exactly as DonateChargeItem
        /// does but from gift item rows.
        /// </summary>
        private void DonateGift(string bizNo)
        {
            Business.Gift.GiftDonate _donate = new Business.Gift.GiftDonate();
            PRINENOR.Modules.ObneVel.Core.Model.Gift.GiftDonateInfo donate = _donate.GetEntityByBizNo(bizNo);
            // An unresolved number ends the method here, and no template is loaded.
            if (donate == null || string.IsNullOrEmpty(donate.BizNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("DONATE_GIFT_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您礼品：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}";
            string memberID = donate.MemberID;
            string memberName = donate.Name;
            string cardNo = donate.CardNo;
            string mobileNo = donate.MobileNo;
            string donateItems = "";

            // Gift rows for this donation's RID, with an empty filter, ordered by i.RID ascending.
            DataTable dtDonateItems = _donate.GetDonateGiftItems(donate.RID, "", "i.RID ASC");
            foreach (DataRow row in dtDonateItems.Rows)
            {
                string itemName = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();
                // Same name(quantity)unit format with a leading comma that is stripped below; a
                // DBNull column renders as an empty string.
                donateItems += "," + itemName + "(" + quantity + ")" + unit;
            }
            if (!string.IsNullOrEmpty(donateItems))
            {
                // The leading comma is dropped only when at least one row was added.
                donateItems = donateItems.Remove(0, 1);
            }

            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(donate.Operate_Date));
            notifyMessage = notifyMessage.Replace("{DonateItemsDesc}", donateItems);
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", donate.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a member of donated points, combining the points given on the record with the
        /// member's current total.
        /// </summary>
        private void DonatePoint(string bizNo)
        {
            Business.Sale.PointDonate _donate = new PRINENOR.Modules.ObneVel.Core.Business.Sale.PointDonate();
            PRINENOR.Modules.ObneVel.Core.Model.Sale.PointDonateInfo donate = _donate.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo means nothing to report.
            if (donate == null || string.IsNullOrEmpty(donate.BizNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("DONATE_POINT_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您{DonatePoints}个积分，当前积分为：{AccountPoints}，期待您的再次光临！--{CompanyName}{ShopName}";
            string memberID = donate.MemberID;
            string memberName = donate.Name;
            string cardNo = donate.CardNo;
            string mobileNo = donate.MobileNo;

            int accountPoints = 0;
            string accountPointsStr = "";
            Business.Member _mb = new Business.Member();
            MemberBasicInfo mb = _mb.GetEntity(memberID);
            // The current total is read at send time, so it already includes this donation if it
            // was posted before the notice is built.
            accountPoints = mb.Account_Points;
            accountPointsStr = accountPoints.ToString();

            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(donate.Operate_Date));
            // Donate_Points is the amount given in this transaction, printed as a plain integer.
            notifyMessage = notifyMessage.Replace("{DonatePoints}", donate.Donate_Points.ToString());
            notifyMessage = notifyMessage.Replace("{AccountPoints}", accountPointsStr);
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", donate.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a member of a donated voucher. It needs two lookups: the donation record by
        /// business number, then the voucher instance by the donation's voucher number.
        /// </summary>
        private void DonateVoucher(string bizNo)
        {
            Business.Sale.VoucherDonate _donate = new Business.Sale.VoucherDonate();
            PRINENOR.Modules.ObneVel.Core.Model.Sale.VoucherDonateInfo donate = _donate.GetEntityByBizNo(bizNo);
            // A missing donation stops the method before the voucher lookup.
            if (donate == null || string.IsNullOrEmpty(donate.BizNo))
            {
                return;
            }

            Business.Voucher.Voucher v = new Business.Voucher.Voucher();
            // The voucher instance supplies only the expiry date; the face value and member
            // details come from the donation record.
            PRINENOR.Modules.ObneVel.Core.Model.Voucher.VoucherInstanceInfo voucherEntity = v.GetVoucherInstanceEntity(donate.VoucherNo);
            // If the voucher instance cannot be found, the method also returns without sending,
            // even though the donation itself exists.
            if (voucherEntity == null || string.IsNullOrEmpty(voucherEntity.VoucherNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("DONATE_VOUCHER_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您1张面值为{VoucherFaceValue}元的代金券，有效期为：{VoucherExpireDate}，期待您的再次光临！--{CompanyName}{ShopName}";
            string memberID = donate.MemberID;
            string memberName = donate.Name;
            string cardNo = donate.CardNo;
            string mobileNo = donate.MobileNo;

            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(donate.Operate_Date));
            // The face value comes from the donation record, not the voucher instance, and is
            // printed with two decimals.
            notifyMessage = notifyMessage.Replace("{VoucherFaceValue}", donate.Face_Value.ToString("F2"));
            // The expiry date goes through the same minute-precision helper as the transaction
            // date.
            notifyMessage = notifyMessage.Replace("{VoucherExpireDate}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(voucherEntity.Voucher_Expire_Date));
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", donate.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Notifies a gift exchange paid with points. It lists the exchanged items, the points
        /// spent on the record, and the member's remaining points.
        /// </summary>
        private void GiftExchange(string bizNo)
        {
            Business.Sale.GiftExchange _exchange = new Business.Sale.GiftExchange();
            PRINENOR.Modules.ObneVel.Core.Model.Sale.GiftExchangeInfo exchange = _exchange.GetEntityByBizNo(bizNo);
            // A null record or empty BizNo means the exchange was not found, so nothing is sent.
            if (exchange == null || string.IsNullOrEmpty(exchange.BizNo))
            {
                return;
            }

            string notifyMessage = this.GetTemplateContent("GIFTEXCHANGE_NOTIFICATION_MSG"); //"尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了礼品兑换，兑换清单：{ExchangeItemsDesc}，共花费{CostPoints}个积分，当前剩余积分为：{AccountPoints}分，期待您的再次光临！--{CompanyName}{ShopName}";
            string memberID = exchange.MemberID;
            string memberName = exchange.Name;
            string cardNo = exchange.CardNo;
            string mobileNo = exchange.MobileNo;

            string accountPointsStr = "";
            string exchangeItemsDesc = "";

            // Detail rows for this exchange's RID, with an empty filter, ordered by d.RID
            // ascending.
            DataTable dtExchangeDetail = _exchange.GetExchangeDetailDataList(exchange.RID, "", "d.RID ASC");
            foreach (DataRow row in dtExchangeDetail.Rows)
            {
                string itemName = row["Item_Name"].ToString();
                string quantity = row["Quantity"].ToString();
                string unit = row["Unit"].ToString();
                // Items use the same name(quantity)unit format as the donation lists, with the
                // leading comma stripped after the loop.
                exchangeItemsDesc += "," + itemName + "(" + quantity + ")" + unit;
            }
            if (!string.IsNullOrEmpty(exchangeItemsDesc))
            {
                exchangeItemsDesc = exchangeItemsDesc.Remove(0, 1);
            }

            Business.Member _mb = new Business.Member();
            MemberBasicInfo mb = _mb.GetEntity(memberID);
            // Remaining points are the member's current total at send time, not a figure saved
            // with the exchange.
            int accountPoints = mb.Account_Points;
            accountPointsStr = accountPoints.ToString();

            notifyMessage = notifyMessage.Replace("{MemberName}", memberName);
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(exchange.Operate_Date));
            notifyMessage = notifyMessage.Replace("{ExchangeItemsDesc}", exchangeItemsDesc);
            // Cost_Points is the total the record says was spent; it is not recomputed from the
            // detail rows.
            notifyMessage = notifyMessage.Replace("{CostPoints}", exchange.Cost_Points.ToString());
            notifyMessage = notifyMessage.Replace("{AccountPoints}", accountPointsStr);
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", exchange.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(ShopCode, ShopName, EmployeeID, EmployeeName, DateTime.Now,
                                                       notifyMessage, memberID, memberName, cardNo, mobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }

        /// <summary>
        /// Returns the template text for a key. When SoftInfo.SoftLevel is "1" it returns fixed
        /// built-in strings; otherwise it returns the matching SMSTemplate value. Both branches
        /// handle the same fifteen keys and return "" for any other key. Handlers then run their
        /// replacements on that empty string and still send it.
        /// </summary>
        private string GetTemplateContent(string templateKey)
        {
            // The level is checked on every call and nothing is cached, so each notification
            // follows whatever SoftLevel holds at that moment.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1")
            {
                // These literals match the texts quoted beside the handlers' GetTemplateContent
                // calls. Editing one here changes only the text used at this level.
                switch (templateKey)
                {
                    case "MEMBER_CHANGECARD_NOTIFICATION_MSG": //会员换卡通知
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店办理了补卡业务，新卡号为：{NewCardNo}，特此通知！--{CompanyName}{ShopName}";
                    case "MEMBER_CHANGELEVEL_NOTIFICATION_MSG": //会员换等级通知
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}由【{OldLevelName}】变更为【{NewLevelName}】，特此通知！--{CompanyName}{ShopName}";
                    case "MEMBER_FREEZE_NOTIFICATION_MSG": //会员冻结通知
                        return "尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被挂失，特此通知！--{CompanyName}{ShopName}";
                    case "MEMBER_UNFREEZE_NOTIFICATION_MSG": //会员解冻通知
                        return "尊敬的会员{MemberName}，您好，您的会员卡于{DateTime}被取消挂失，特此通知！--{CompanyName}{ShopName}";
                    case "WALLETCHARGE_NOTIFICATION_MSG": //红包充值通知
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店充值{PayAmount}元，赠送{DonateAmount}元，合计充值{ChargeAmount}元，当前账户余额为：{AccountBalance}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                    case "WALLETWITHDRAW_NOTIFICATION_MSG": //红包提现通知
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店提现{WithdrawAmount}元，当前账户余额为：{AccountBalance}，特此通知！--{CompanyName}{ShopName}";
                    case "CONSUMECHARGE_NOTIFICATION_MSG": //消费通知
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                    case "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG":
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费（计次卡：{PointCardName}，划次数量：{PointCardConsumeQuantity}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                    case "CONSUME_POINT_CHARGE_NOTIFICATION_MSG":
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了划次消费，赠送积分{DonatePoints}分，当前账户余额为：{AccountBalance}，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                    case "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG":
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店消费{ConsumeAmount}元（付款方式：{PayTypeName}），赠送积分{DonatePoints}分，当前积分为：{AccountPoints}，感谢您对本店的支持！--{CompanyName}{ShopName}";
                    case "DONATE_CHARGEITEM_NOTIFICATION_MSG": //收费项目赠送通知
                        return "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}";
                    case "DONATE_GIFT_NOTIFICATION_MSG": //礼品赠送通知
                        return "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您礼品：{DonateItemsDesc}，期待您的再次光临！--{CompanyName}{ShopName}";
                    case "DONATE_POINT_NOTIFICATION_MSG": //积分赠送通知
                        return "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您{DonatePoints}个积分，当前积分为：{AccountPoints}，期待您的再次光临！--{CompanyName}{ShopName}";
                    case "DONATE_VOUCHER_NOTIFICATION_MSG": //代金券赠送通知
                        return "尊敬的会员{MemberName}，您好，我店于{DateTime}赠送给您1张面值为{VoucherFaceValue}元的代金券，有效期为：{VoucherExpireDate}，期待您的再次光临！--{CompanyName}{ShopName}";
                    case "GIFTEXCHANGE_NOTIFICATION_MSG": //礼品兑换通知
                        return "尊敬的会员{MemberName}，您好，您于{DateTime}在我店进行了礼品兑换，兑换清单：{ExchangeItemsDesc}，共花费{CostPoints}个积分，当前剩余积分为：{AccountPoints}分，期待您的再次光临！--{CompanyName}{ShopName}";
                    // An unknown key yields an empty template here as well.
                    default: return "";
                }
            }
            else
            {
                // At other levels each key maps by hand to the SMSTemplate member of the same
                // name. A new template needs a case in this switch and in the built-in one above,
                // or one level will get an empty string.
                switch (templateKey)
                {
                    case "MEMBER_CHANGECARD_NOTIFICATION_MSG": //会员换卡通知
                        return SMSTemplate.MEMBER_CHANGECARD_NOTIFICATION_MSG;
                    case "MEMBER_CHANGELEVEL_NOTIFICATION_MSG": //会员换等级通知
                        return SMSTemplate.MEMBER_CHANGELEVEL_NOTIFICATION_MSG;
                    case "MEMBER_FREEZE_NOTIFICATION_MSG": //会员冻结通知
                        return SMSTemplate.MEMBER_FREEZE_NOTIFICATION_MSG;
                    case "MEMBER_UNFREEZE_NOTIFICATION_MSG": //会员解冻通知
                        return SMSTemplate.MEMBER_UNFREEZE_NOTIFICATION_MSG;
                    case "WALLETCHARGE_NOTIFICATION_MSG": //红包充值通知
                        return SMSTemplate.WALLETCHARGE_NOTIFICATION_MSG;
                    case "WALLETWITHDRAW_NOTIFICATION_MSG": //红包提现通知
                        return SMSTemplate.WALLETWITHDRAW_NOTIFICATION_MSG;
                    case "CONSUMECHARGE_NOTIFICATION_MSG": //消费通知
                        return SMSTemplate.CONSUMECHARGE_NOTIFICATION_MSG;
                    case "CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG":
                        return SMSTemplate.CONSUME_POINTCARD_CHARGE_NOTIFICATION_MSG;
                    case "CONSUME_POINT_CHARGE_NOTIFICATION_MSG":
                        return SMSTemplate.CONSUME_POINT_CHARGE_NOTIFICATION_MSG;
                    case "CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG":
                        return SMSTemplate.CONSUME_SIMPLE_CHARGE_NOTIFICATION_MSG;
                    case "DONATE_CHARGEITEM_NOTIFICATION_MSG": //收费项目赠送通知
                        return SMSTemplate.DONATE_CHARGEITEM_NOTIFICATION_MSG;
                    case "DONATE_GIFT_NOTIFICATION_MSG": //礼品赠送通知
                        return SMSTemplate.DONATE_GIFT_NOTIFICATION_MSG;
                    case "DONATE_POINT_NOTIFICATION_MSG": //积分赠送通知
                        return SMSTemplate.DONATE_POINT_NOTIFICATION_MSG;
                    case "DONATE_VOUCHER_NOTIFICATION_MSG": //代金券赠送通知
                        return SMSTemplate.DONATE_VOUCHER_NOTIFICATION_MSG;
                    case "GIFTEXCHANGE_NOTIFICATION_MSG": //礼品兑换通知
                        return SMSTemplate.GIFTEXCHANGE_NOTIFICATION_MSG;
                    // An unknown key yields an empty template, matching the built-in branch.
                    default: return "";
                }
            }
        }
    }
}
