/*
 * Composes and sends the member notice for a gift-exchange bill: it loads the bill by its number,
 * lists its items and the member's point balance, fills the placeholders in
 * GIFTEXCHANGE_NOTIFICATION_MSG, and sends the text with the page's shop and operator as sender.
 * If the bill cannot be found, it stops without sending.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Notification;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class gift_exchange_editlist
    {
        /// <summary>
        /// The shop and operator on this page, who send the notice.
        /// </summary>
        protected MemberNotify.MessageInfo LocalUserInfo
        {
            get
            {
                // Each read builds a new object from the page's current shop and employee values.
                return new MemberNotify.MessageInfo() { ShopCode = ShopCode, ShopName = ShopName, OperatorCode = EmployeeID, OperatorName = EmployeeName };
            }
        }

        /// <summary>
        /// When notify is checked, queues the gift exchange notice (GIFTEXCHANGE_NOTIFICATION_MSG, filled as
        /// notification/biztransaction_notify fills it) for the bill bizNo to its member, sent by the sender's
        /// shop and operator. A failure to notify does not undo the bill.
        /// </summary>
        private void Notify(bool notify, string bizNo, MemberNotify.MessageInfo sender)
        {
            if (!notify)
            {
                return;
            }

            GiftExchangeInfo exchange = giftExchange.GetEntityByBizNo(bizNo);
            // A missing bill, or one with an empty number, ends the call quietly with no notice.
            if (exchange == null || string.IsNullOrEmpty(exchange.BizNo))
            {
                return;
            }

            string exchangeItemsDesc = "";
            // Detail rows are read by the bill's RID, with no extra condition, in RID order.
            DataTable dtExchangeDetail = giftExchange.GetExchangeDetailDataList(exchange.RID, "", "d.RID ASC");
            foreach (DataRow row in dtExchangeDetail.Rows)
            {
                // Each item becomes ",Name(Qty)Unit", so two rows give ",A(2)pcs,B(1)box" before
                // the leading comma is cut.
                exchangeItemsDesc += "," + row["Item_Name"].ToString() + "(" + row["Quantity"].ToString() + ")" + row["Unit"].ToString();
            }
            if (!string.IsNullOrEmpty(exchangeItemsDesc))
            {
                exchangeItemsDesc = exchangeItemsDesc.Remove(0, 1);
            }

            // The balance is read when the notice is built, so it reflects the member's current
            // points.
            MemberBasicInfo mb = new Member().GetEntity(exchange.MemberID);

            string notifyMessage = SMSTemplate.GIFTEXCHANGE_NOTIFICATION_MSG;
            notifyMessage = notifyMessage.Replace("{MemberName}", exchange.Name);
            // The time shown is the bill's own operate date, formatted to the minute.
            notifyMessage = notifyMessage.Replace("{DateTime}", Utils.DateHelper.GetLongTimeString_PrecisionToMinute(exchange.Operate_Date));
            notifyMessage = notifyMessage.Replace("{ExchangeItemsDesc}", exchangeItemsDesc);
            notifyMessage = notifyMessage.Replace("{CostPoints}", exchange.Cost_Points.ToString());
            notifyMessage = notifyMessage.Replace("{AccountPoints}", mb.Account_Points.ToString());
            notifyMessage = notifyMessage.Replace("{CompanyName}", CompanyName);
            notifyMessage = notifyMessage.Replace("{ShopName}", exchange.Shop_Name);

            MemberNotify.MessageInfo message =
                MemberNotify.MessageInfo.CreateMessage(sender.ShopCode, sender.ShopName, sender.OperatorCode, sender.OperatorName, DateTime.Now,
                                                       notifyMessage, exchange.MemberID, exchange.Name, exchange.CardNo, exchange.MobileNo);
            MemberNotify.BizTransactionNotify(message, true);
        }
    }
}
