/*
 * Checks OutBill.ChargeItemOut against the item stock table. An issue larger than the stock is
 * refused with an out-of-stock message, while a negative-quantity return slip is accepted and adds
 * its quantity back. The item gets a random code and one unit in stock, inserted outside the
 * transaction on the same connection. Both calls then run in one transaction, which is committed
 * before the count is read back.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Core.Tests
{
    // 商品出库（OutBill.ChargeItemOut）：出库受库存所限；消费撤单的红单（负数量）把库存退回，不受库存所限
    public class OutBillTests
    {
        [Fact]
        public void ChargeItemOut_IssueIsLimitedByStock_ReturnPutsStockBack()
        {
            PRINENOR.Tests.WebContext.Use();
            string code = "O" + Guid.NewGuid().ToString("N").Substring(0, 9);
            // Builds a slip whose bill number and item code are both the random code, at unit
            // price 1 so the amount equals the quantity.
            Func<decimal, OutBillInfo> slip = q => new OutBillInfo
            {
                Shop_Code = "001", Shop_Name = "总店", Bill_No = code, Register_Date = DateTime.Now, Check_Date = DateTime.Now, Last_Print_Date = DateTime.Now,
                Items = { new BillItemInfo { Item_Code = code, Item_Name = code, Item_Type = "2", Unit = "个", Price = 1m, Quantity = q, Amount = q } }
            };
            using (var conn = new SqlConnection(PRINENOR.FX.Core.Config.DBConfig.ConnectionString))
            {
                conn.Open();
                var insert = new SqlCommand("INSERT INTO va_ChargeItem_Stock(Item_Code,Shop_Code,Stock_Count,Item_Name) VALUES(@c,'001',1,@c)", conn);
                insert.Parameters.AddWithValue("@c", code);
                insert.ExecuteNonQuery();
                SqlTransaction trans = conn.BeginTransaction();
                string error;
                Assert.False(new OutBill().ChargeItemOut(slip(2m), trans, out error));
                Assert.Contains("库存不足", error);
                Assert.True(new OutBill().ChargeItemOut(slip(-2m), trans, out error), error);
                trans.Commit();
                var stock = new SqlCommand("SELECT Stock_Count FROM va_ChargeItem_Stock WHERE Item_Code=@c", conn);
                stock.Parameters.AddWithValue("@c", code);
                // Starting from 1, the refused issue of 2 changes nothing and the return of −2
                // adds 2, giving 3.
                Assert.Equal(3m, Convert.ToDecimal(stock.ExecuteScalar()));
            }
        }
    }
}
