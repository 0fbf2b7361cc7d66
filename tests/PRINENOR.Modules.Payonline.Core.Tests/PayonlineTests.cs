/*
 * Exercises the online payment core against the database in DBConfig.ConnectionString. Each test
 * inserts a shop order straight into va_Shop_Orders and creates its temporary payment order
 * through Payonline.CreateOrder, then drives payment or refund through Payonline,
 * PayonlineRefundTemp and PayonlineRefund. The temporary order's number is the shop order number
 * with a "P" prefix, and Biz_No carries the bare number back to the shop order. Results are
 * checked through the business calls and by reading Is_Payed or Is_Refunded from the table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Tests
{
    public class PayonlineOrderTests
    {
        public PayonlineOrderTests()
        {
            // xUnit builds a new instance for each test method, so this runs before every test.
            WebContext.Use();
        }

        // 商城订单及其在线支付预下单
        private static string NewProductOrder(string isPayed)
        {
            // The "N" format gives 32 hex digits, and the first 16 of them make the order number
            // unique for each call, so reruns never meet an earlier row.
            string orderNo = "T" + Guid.NewGuid().ToString("N").Substring(0, 16);
            // Passing "1" as isPayed gives an order whose business step fails as already paid (see
            // APaymentWhoseOrderStepFailsIsStillRecordedAsFailedBusiness).
            SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, "INSERT INTO va_Shop_Orders(Order_No,Order_Status,Is_Payed)VALUES(@Order_No,'107',@Is_Payed)",
                SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo), SQLHelper.MakeInParam("@Is_Payed", SqlDbType.VarChar, isPayed));
            // Order_Charges 12.5 is the amount a payment must match, and Seller_ID "seller1" is
            // the only seller Pay is accepted with.
            var order = new PayonlineTempOrderInfo
            {
                Order_No = "P" + orderNo, Factory_Code = "weixin", Payment_Interface_ID = "weixin_NATIVE", Seller_ID = "seller1",
                Biz_Type = "2", Biz_No = orderNo, MemberID = "m1", Member_Name = "张三", Order_Charges = 12.5m, IsPayed = "0",
                Order_Create_Date = DateTime.Now, Last_Pay_Date = DateTime.Now, BizTransaction_Type = "1"
            };
            Assert.True(Payonline.CreateOrder(order, out string error), error);
            // Creating the same Order_No a second time must fail with "已经存在", so every helper call
            // also checks that duplicates are rejected.
            Assert.False(Payonline.CreateOrder(order, out error));
            Assert.Contains("已经存在", error);
            return orderNo;
        }

        private static string IsPayedOrRefunded(string column, string orderNo)
        {
            // The column name is put into the SQL text, and the callers pass only Is_Payed or
            // Is_Refunded.
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, "SELECT " + column + " FROM va_Shop_Orders WHERE Order_No=@Order_No",
                SQLHelper.MakeInParam("@Order_No", SqlDbType.VarChar, orderNo)).ToString();
        }

        private static bool Pay(string orderNo, string seller, string fee, out string error)
        {
            // The fee is passed as text, and Buyer_ID comes from the extra-fields dictionary into
            // the paid record.
            return Payonline.OrderPay("P" + orderNo, "wx-" + orderNo, "weixin_NATIVE", "Weixin_NATIVE", "微信", seller, fee,
                new Dictionary<string, object> { { "Buyer_ID", "openid1" } }, null, out error);
        }

        [Fact]
        public void AProductOrderIsPaidOnceAndOnlyWithTheRightSellerAndAmount()
        {
            string orderNo = NewProductOrder("0");

            Assert.False(Pay(orderNo, "other", "12.50", out string error));
            Assert.Contains("卖家账户", error);
            // "12.5" is refused although it equals Order_Charges, so a successful call must give
            // the fee with two decimals, as "12.50".
            Assert.False(Pay(orderNo, "seller1", "12.5", out error));
            Assert.Contains("订单金额", error);
            Assert.False(Payonline.CheckOrder_IsPayed("P" + orderNo));
            // a paid record that cannot be written (a buyer ID longer than its column) leaves the shop order unpaid
            Assert.Throws<Exception>(() => Payonline.OrderPay("P" + orderNo, "wx-" + orderNo, "weixin_NATIVE", "Weixin_NATIVE", "微信", "seller1", "12.50",
                new Dictionary<string, object> { { "Buyer_ID", new string('o', 101) } }, null, out error));
            // When writing the paid record throws, the shop order stays unpaid, so the two writes
            // fail together.
            Assert.Equal("0", IsPayedOrRefunded("Is_Payed", orderNo));

            Assert.True(Pay(orderNo, "seller1", "12.50", out error), error);
            PayonlineSucOrderInfo paid = Payonline.GetEntityByOrderNo("P" + orderNo);
            Assert.Equal("1", paid.Biz_ProcessResult);
            Assert.Equal(12.50m, paid.Payed_Amount);
            Assert.Equal("openid1", paid.Buyer_ID);
            Assert.True(Payonline.CheckOrder_IsPayed("P" + orderNo));
            Assert.Equal("1", IsPayedOrRefunded("Is_Payed", orderNo));

            // A successful payment consumes the temporary order, so paying again fails with "不存在".
            Assert.False(Pay(orderNo, "seller1", "12.50", out error));
            Assert.Contains("不存在", error);
        }

        [Fact]
        public void APaymentWhoseOrderStepFailsIsStillRecordedAsFailedBusiness()
        {
            string orderNo = NewProductOrder("1");
            // The payment itself succeeds even though the shop order was already paid. The failure
            // is kept as Biz_ProcessResult "0" with the reason in Remark.
            Assert.True(Pay(orderNo, "seller1", "12.50", out string error), error);
            PayonlineSucOrderInfo paid = Payonline.GetEntityByOrderNo("P" + orderNo);
            Assert.Equal("0", paid.Biz_ProcessResult);
            Assert.Contains("已经支付", paid.Remark);
            // The temporary order is removed in this case too; a lookup returns an entity whose
            // RID is 0.
            Assert.Equal(0, Payonline.GetTempOrderEntity("P" + orderNo).RID);
        }

        [Fact]
        public void ARefundNotifyRecordsTheRequestedRefundWithItsInterfaceOnce()
        {
            string refundNo = "R" + Guid.NewGuid().ToString("N").Substring(0, 16);
            Assert.True(new PayonlineRefundTemp().Add(new PayonlineRefundTempInfo
            {
                Refund_Trade_No = refundNo, Order_No = "P" + refundNo, Factory_Code = "zhifubao", Payment_Interface_ID = "zhifubao_PC",
                Payment_Interface_Name = "支付宝即时到账", Biz_Type = "1", Biz_No = refundNo, Request_Refund_Date = DateTime.Now, Request_Refund_Amount = 3m
            }, out string error), error);
            // Notify_Time is empty on purpose, and RefundProcess must still accept it.
            var notify = new Dictionary<string, object> { { "Notify_ID", "n1" }, { "Notify_Time", "" }, { "Notify_Type", "batch_refund_notify" } };

            PayonlineRefund refund = new PayonlineRefund();
            // The detail is caret-separated as trade number ^ amount ^ status. Refund_Amount 3.00
            // is read from its middle field.
            Assert.True(refund.RefundProcess(refundNo, "T" + refundNo + "^3.00^SUCCESS", notify, out error), error);
            PayonlineRefundInfo done = refund.GetEntityByRefundTradeNo(refundNo);
            Assert.Equal("zhifubao_PC", done.Payment_Interface_ID);
            Assert.Equal(3.00m, done.Refund_Amount);
            Assert.True(refund.CheckRefundStatus_IsFinished(refundNo));
            // A second notify for a finished refund is refused, so a refund is recorded only once.
            Assert.False(refund.RefundProcess(refundNo, "T" + refundNo + "^3.00^SUCCESS", notify, out error));

            // a refund of a shop order that the platform reports failed leaves the order unrefunded
            string orderNo = NewProductOrder("1");
            Assert.True(new PayonlineRefundTemp().Add(new PayonlineRefundTempInfo
            {
                Refund_Trade_No = "F" + refundNo, Order_No = "P" + orderNo, Factory_Code = "zhifubao", Payment_Interface_ID = "zhifubao_PC",
                Payment_Interface_Name = "支付宝即时到账", Biz_Type = "2", Biz_No = orderNo, Request_Refund_Date = DateTime.Now, Request_Refund_Amount = 3m
            }, out error), error);
            // A FAIL status is still processed without error, but the shop order's Is_Refunded
            // stays "0".
            Assert.True(refund.RefundProcess("F" + refundNo, "T" + orderNo + "^3.00^FAIL", notify, out error), error);
            Assert.Equal("0", IsPayedOrRefunded("Is_Refunded", orderNo));
        }
    }
}
