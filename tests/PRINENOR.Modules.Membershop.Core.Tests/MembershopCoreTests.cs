/*
 * Runs the membershop core business classes directly against the configured database, with no HTTP
 * in between. Each fact creates its own member, item code or device number from the clock's ticks,
 * so its rows can be told apart from rows that earlier runs committed. Each fact checks the
 * returned flag and error text, and then what actually landed in the tables. AddMember and Charge
 * build the entities the facts share, and every call takes the same SystemConfig. Facts whose
 * writes must see each other open their own SqlConnection and transaction, pass that transaction
 * to every call, and roll back or commit at the end.
 */
using System;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Charge;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using Xunit;
using CoreMember = PRINENOR.BizComponents.Member.Core.Business.Member;

namespace PRINENOR.Tests
{
    /// <summary>Membershop jobs' rules through the core business classes against the database (SQL Server stand-in).</summary>
    [Trait("db", "1")]
    public class MembershopCoreTests
    {
        /// <summary>
        /// Holds only a freshly built BizConfig. It is passed to every business call that takes a
        /// config, including member creation, charges, donations and bill-number generation.
        /// </summary>
        private readonly SystemConfig config = new SystemConfig { BizConfigInfo = new SystemConfig.BizConfig() };

        /// <summary>
        /// xUnit builds a new instance of the class for each fact, so WebContext.Use() runs before
        /// every fact, ahead of any business call.
        /// </summary>
        public MembershopCoreTests()
        {
            WebContext.Use();
        }

        /// <summary>
        /// Adds a member through the member core with the given Status and a zero amount, and
        /// returns the new MemberID. If the core refuses, the assertion fails the fact and shows
        /// the core's own error text.
        /// </summary>
        private string AddMember(string status)
        {
            // The mobile number is "138" followed by the last eight digits of the tick count,
            // padded with zeros. For example, ticks ending in 00012345 give 13800012345. The card
            // number is "M" plus the mobile number.
            string mobile = "138" + (DateTime.Now.Ticks % 100000000).ToString("D8");
            DateTime now = DateTime.Now;
            MemberBasicInfo m = new MemberBasicInfo
            {
                MemberName = "李四", Sex = "1", MobileNo = mobile, CardNo = "M" + mobile, CardType = "1", Password = "123456",
                Level_Code = "01", Create_Type = "1", Got_MemberCard_Flag = "1", Status = status, Shop_Code = "0001", Shop_Name = "总店",
                BirthDate = now, Create_Date = now, Operate_Date = now, Got_MemberCard_Date = now, Last_Charge_Date = now,
                Last_Consume_Date = now, Last_Login_Date = now, Membership_ExpirationDate = now.AddYears(1)
            };
            string memberID, error;
            // Add reports its result through a bool and an out error. Passing error as the
            // assertion message makes a refusal show why it happened.
            Assert.True(new CoreMember().Add(m, true, 0m, 0, config, null, null, null, out memberID, out error), error);
            return memberID;
        }

        /// <summary>
        /// Builds a cash top-up (PayType_Code "3") with no donated amount. Charge_Amount therefore
        /// equals Pay_Amount, so the balance grows by exactly amount. The settle flag starts at
        /// "0".
        /// </summary>
        private WalletChargeInfo Charge(string memberID, decimal amount)
        {
            return new WalletChargeInfo
            {
                MemberID = memberID, Charge_Date = DateTime.Now, Operator_Code = "001", Operator_Name = "管理员", Shop_Code = "0001",
                Shop_Name = "总店", PayType_Code = "3", PayType_Name = "现金", Pay_Amount = amount, Donate_Amount = 0m,
                Charge_Amount = amount, Charge_Type = "1", Settle_Account_Flag = "0"
            };
        }

        // 充值：单号按 前缀+门店+业务类型01+7位序号 产生并推进序号，余额和账户流水随之增加
        [Fact]
        public void WalletChargeBooksTheAmountAndAdvancesTheBillNumber()
        {
            // Status "1" is the status the charge accepts here. The next fact shows that status
            // "2" is refused as reported lost.
            string id = AddMember("1");
            string bizNo1, bizNo2, error;
            Assert.True(new WalletCharge().Add(Charge(id, 100m), config, out bizNo1, out error), error);
            Assert.True(new WalletCharge().Add(Charge(id, 50m), config, out bizNo2, out error), error);
            // The prefix is "S", then shop "0001", then business type "01": 1 + 4 + 2 = 7
            // characters. Adding the 7-digit sequence gives a length of 14.
            Assert.StartsWith("S000101", bizNo1);
            Assert.Equal(14, bizNo1.Length);
            // Substring(7) keeps only the sequence, and the second bill must be exactly one
            // higher. For example, S0001010000041 followed by S0001010000042 passes. A gap or a
            // reused number fails.
            Assert.Equal(long.Parse(bizNo1.Substring(7)) + 1, long.Parse(bizNo2.Substring(7)));
            MemberBasicInfo m = new CoreMember().GetEntity(id);
            // 100 + 50 = 150, because neither charge donates anything.
            Assert.Equal(150m, m.Account_Balance);
            // One account-book row is written per charge, so two charges give two rows for this
            // member.
            Assert.Equal(2, new PRINENOR.BizComponents.Member.Core.Business.MemberAccountBook().GetDataListCnt("MemberID='" + id + "'"));
        }

        // 挂失的会员不能充值；不存在的会员同样被拒绝
        [Fact]
        public void WalletChargeRefusesAFrozenOrUnknownMember()
        {
            string bizNo, error;
            // A member with status "2" is refused, and the error names the lost-card state.
            Assert.False(new WalletCharge().Add(Charge(AddMember("2"), 10m), config, out bizNo, out error));
            Assert.Contains("挂失", error);
            // An ID with no member row is refused with a "does not exist" message rather than an
            // exception.
            Assert.False(new WalletCharge().Add(Charge("NO-SUCH-MEMBER", 10m), config, out bizNo, out error));
            Assert.Contains("不存在", error);
        }

        // 赠送代金券：券号不存在时拒绝，且不产生单号
        [Fact]
        public void VoucherDonateRefusesAnUnknownVoucher()
        {
            string bizNo, error;
            // Only the voucher number, member and shop are set. The voucher lookup must fail
            // before any other field is read for the assertions below to hold.
            VoucherDonateInfo donate = new VoucherDonateInfo { VoucherNo = "NO-SUCH-VOUCHER", MemberID = AddMember("1"), Shop_Code = "0001" };
            Assert.False(new VoucherDonate().Add(donate, config, out bizNo, out error));
            Assert.Contains("NO-SUCH-VOUCHER", error);
            // bizNo stays null on refusal, so no bill number is drawn for a donation that is not
            // booked.
            Assert.Null(bizNo);
        }

        // 赠品划次：同一项目分两行划次，合计超过剩余次数时整单拒绝，且不扣次数
        [Fact]
        public void PointConsumeRefusesTwoLinesOfOneItemAboveTheCountLeft()
        {
            // The item code is "T" plus six tick digits, so each run gives the member a fresh item
            // whose remaining count is exactly what this fact donated.
            string id = AddMember("1"), code = "T" + (DateTime.Now.Ticks % 1000000).ToString("D6"), bizNo, error;
            ChargeItemDonateInfo donate = new ChargeItemDonateInfo
            {
                Donate_Type = "1", Donate_BizNo = "", MemberID = id, CardNo = "", MobileNo = "", Name = "李四", Customer_Type = "1",
                Bill_Status = "1", Bill_Type = "1", BCX_BizNo = "", CX_BizNo = "", Stock_Bill_No = "", Remark = "", Operate_Date = DateTime.Now,
                Operator_Code = "001", Operator_Name = "管理员", Shop_Code = "0001", Shop_Name = "总店"
            };
            // Donates 3 uses of the item at 30 each, an amount of 90, which leaves 3 uses for the
            // member.
            donate.DonateItems.Add(new ChargeItemDonateItemInfo
            {
                Item_Type = "1", Item_Category = "01", Item_Code = code, Item_Name = "洗车", Item_SpecCode = "", Item_Spec = "", Unit = "次",
                Price = 30m, Quantity = 3m, Amount = 90m, Expire_Date = DateTime.Today.AddMonths(6)
            });
            // The donation must succeed first. Otherwise the refusal below would come from an
            // unknown item rather than from the count.
            Assert.True(new ChargeItemDonate().Add(donate, config, out bizNo, out error), error);

            var master = new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeMasterInfo
            {
                MemberID = id, Name = "李四", Customer_Type = "1", Charge_Biz_Type = "3", Shop_Code = "0001", Shop_Name = "总店", Operate_Date = DateTime.Now
            };
            // Two lines of 2 each for the same item code. Each line alone fits within the 3 left,
            // but together they need 4. The refusal shows the quantities are summed per item
            // before the check.
            for (int i = 0; i < 2; i++)
            {
                master.ChargeItems.Add(new PRINENOR.Modules.Membershop.Core.Models.Consume.ChargeItemInfo { Item_Type = "1", Item_Code = code, Item_Name = "洗车", Unit = "次", Quantity = 2m });
            }
            // A null is passed as the second argument. The refusal is expected before any bill
            // number is produced.
            Assert.False(new PRINENOR.Modules.Membershop.Core.Business.Consume.ConsumeCharge().Charge(master, null, config, out bizNo, out error));
            // The message gives the summed quantity and the remaining count with two decimals: 2 +
            // 2 = 4.00 against 3.00.
            Assert.Equal("[洗车]划次数量（4.00）超过了该会员剩余可消费数量（3.00）！", error);
            // The member's first item row, ordered by RID, still shows 0 consumed. The whole bill
            // was refused, so neither line took any uses.
            Assert.Equal(0m, Convert.ToDecimal(new PRINENOR.Modules.Membershop.Core.Business.MemberChargeItem().GetDataList("MemberID='" + id + "'", "RID ASC").Rows[0]["Consumed_Quantity"]));
        }

        // 出库单：在事务中读回刚出库的单据（含明细），看得到本事务写下的设备ID
        [Fact]
        public void OutBillReadInItsTransactionCarriesTheLinesDeviceIDs()
        {
            // The item code is "D" plus six tick digits, and the device serial is "SN" plus that
            // code, so the read-back can only match this fact's line.
            string code = "D" + (DateTime.Now.Ticks % 1000000).ToString("D6"), device = "SN" + code;
            // Returns a new line object on each call, so the in-bill and the out-bill each own a
            // separate item with its own single device ID.
            Func<PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemInfo> line = () =>
            {
                var item = new PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemInfo { Item_Type = "2", Item_Code = code, Item_Name = "手机", Unit = "台", Price = 10m, Quantity = 1m, Amount = 10m };
                item.DeviceIDs.Add(new PRINENOR.Modules.Membershop.Core.Models.Goods.BillItemDeviceIDInfo { DeviceID = device });
                return item;
            };
            DateTime now = DateTime.Now;
            var inBill = new PRINENOR.Modules.Membershop.Core.Models.Goods.InBillInfo { In_Class_Code = "99", In_Class_Name = "其它入库", Register_Date = now, Check_Date = now, Last_Print_Date = now, Shop_Code = "0001", Shop_Name = "总店" };
            inBill.Items.Add(line());
            var outBill = new PRINENOR.Modules.Membershop.Core.Models.Goods.OutBillInfo { Out_Class_Code = "99", Out_Class_Name = "其它出库", Register_Date = now, Check_Date = now, Last_Print_Date = now, Shop_Code = "0001", Shop_Name = "总店" };
            outBill.Items.Add(line());
            // Everything below goes through one connection and one transaction. The read-back sees
            // rows that are not yet committed only because it uses the same transaction that wrote
            // them.
            using (var conn = new System.Data.SqlClient.SqlConnection(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                string error;
                var billNos = new PRINENOR.Modules.Membershop.Core.Business.Goods.BillNoHelper();
                // Bill numbers for shop "0001" are drawn inside the transaction: type "1" for the
                // in-bill and type "2" for the out-bill.
                inBill.Bill_No = billNos.GetNewBillNo("0001", "1", config, trans);
                outBill.Bill_No = billNos.GetNewBillNo("0001", "2", config, trans);
                // The device comes in before it goes out, both within the same transaction.
                Assert.True(new PRINENOR.Modules.Membershop.Core.Business.Goods.InBill().ChargeItemIn(inBill, trans, out error), error);
                var outBillObj = new PRINENOR.Modules.Membershop.Core.Business.Goods.OutBill();
                Assert.True(outBillObj.ChargeItemOut(outBill, trans, out error), error);
                // The true argument asks for the bill with its lines, and the transaction is
                // passed again so the uncommitted bill is visible.
                var read = outBillObj.GetEntityByBillNo(outBill.Bill_No, true, trans);
                // Exactly one line must come back, carrying exactly one device ID equal to the
                // serial written above. Zero or two of either fails the fact.
                Assert.Equal(device, Assert.Single(Assert.Single(read.Items).DeviceIDs).DeviceID);
                // Rolling back undoes every write made through trans, so no in-bill or out-bill is
                // left behind.
                trans.Rollback();
            }
        }

        // 礼品入库单修改：仓库名称为多张单据共用，单号不变时照常保存；改成别的单据的单号时拒绝
        [Fact]
        public void GiftInBillUpdateChecksTheBillNumberNotTheSharedWarehouseName()
        {
            // The gift item code is "G" plus six tick digits.
            string code = "G" + (DateTime.Now.Ticks % 1000000).ToString("D6"), error;
            var inBillObj = new PRINENOR.Modules.Membershop.Core.Business.Gift.InBill();
            string[] billNos = new string[2];
            // Both bills get the same empty Storage_Name, so any uniqueness check on the warehouse
            // name would reject the update below.
            for (int i = 0; i < 2; i++)
            {
                DateTime now = DateTime.Now;
                var bill = new PRINENOR.Modules.Membershop.Core.Models.Gift.InBillInfo { Storage_Name = "", In_Class_Code = "99", In_Class_Name = "其它入库", Supplier_Name = "某人", Register_Date = now, Check_Date = now, Last_Print_Date = now, Status = "1", Shop_Code = "0001", Shop_Name = "总店" };
                bill.Items.Add(new PRINENOR.Modules.Membershop.Core.Models.Gift.BillItemInfo { Item_Code = code, Item_Name = "水杯", Unit = "个", Price = 5m, Quantity = 2m, Amount = 10m });
                // Add fills in bill.Bill_No, which is read back on the next line.
                Assert.True(inBillObj.Add(bill, config, out error), error);
                billNos[i] = bill.Bill_No;
            }
            var second = inBillObj.GetEntity(billNos[1], false);
            second.Remark = "改备注";
            // The update keeps the bill's own number (passed as the old key), and it succeeds even
            // though another bill has the same warehouse name.
            Assert.True(inBillObj.Update(second, billNos[1], out error), error);
            // The second bill's number is changed to the first bill's number while still keyed by
            // its own. Update must then refuse and name the number that is already taken.
            second.Bill_No = billNos[0];
            Assert.False(inBillObj.Update(second, billNos[1], out error));
            Assert.Equal("系统中已经存在单号为[" + billNos[0] + "]的入库单！", error);
        }

        // 会员分佣月报：删除一个月份的记录，不动该会员其它月份的记录
        [Fact]
        public void CommissionMonthReportDeleteRemovesOnlyThatMonth()
        {
            string id = AddMember("1"), error;
            var reports = new PRINENOR.Modules.Membershop.Core.Business.MemberCommissionMonthReport();
            using (var conn = new System.Data.SqlClient.SqlConnection(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString))
            {
                conn.Open();
                var trans = conn.BeginTransaction();
                // Two months for one member are added in one transaction and committed, so the
                // delete below works on committed rows.
                foreach (string month in new[] { "2024-01", "2024-02" })
                {
                    Assert.True(reports.Add(new PRINENOR.Modules.Membershop.Core.Models.MemberCommissionMonthReportInfo { MemberID = id, MonthStr = month, Commissions = 8m }, trans, out error), error);
                }
                trans.Commit();
            }
            // Delete runs without a transaction and is keyed by member and month.
            Assert.True(reports.Delete(id, "2024-01", out error), error);
            // Of the two months, exactly one row is left for the member.
            Assert.Equal(1, reports.GetDataListCnt("MemberID='" + id + "'"));
        }
    }
}
