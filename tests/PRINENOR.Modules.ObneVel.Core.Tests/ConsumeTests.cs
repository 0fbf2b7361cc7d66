/*
 * Runs ConsumeCharge.Charge against the configured database for wallet bills, point-card bills and
 * voucher payments. It then reads the member, card and voucher rows back to check balances,
 * points, counts and the refusal messages. Each test inserts its own members with random IDs
 * through raw SQL, so tests don't share member rows. The config loaded in the constructor is used
 * both to create verification codes and to compute the expected points. Bill builds a one-item
 * bill whose payments the caller supplies, and Pay builds each payment line.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Core.Tests
{
    // 收银（ConsumeCharge.Charge）所依赖的规则，经018业务类在数据库上运行
    public class ConsumeTests
    {
        /// <summary>
        /// Passed to every Charge call and to the verification-code helpers, so both work from the
        /// same settings.
        /// </summary>
        private readonly SystemConfig config;

        public ConsumeTests()
        {
            // Runs before SystemConfig.Load and before any business class is used.
            PRINENOR.Tests.WebContext.Use();
            SystemConfig.Load(out config);
        }

        private static void Sql(string sql, params object[] nameValues)
        {
            // Arguments alternate name and value; integer division halves the count, so an odd
            // trailing value is ignored.
            var parms = new System.Data.SqlClient.SqlParameter[nameValues.Length / 2];
            for (int i = 0; i < parms.Length; i++)
                parms[i] = new System.Data.SqlClient.SqlParameter((string)nameValues[2 * i], nameValues[2 * i + 1]);
            SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, sql, parms);
        }

        // 建一个带校验码的会员（余额、积分），返回会员ID
        private string NewMember(decimal balance, int points, string status = "1")
        {
            // 'T' plus nine hex characters of a new GUID gives a ten-character ID, which is also
            // used as the name and card number.
            string id = "T" + Guid.NewGuid().ToString("N").Substring(0, 9);
            var guard = new MemberAccountGuard();
            // The two verification codes are computed from the same ID, balance and points that
            // are inserted, so the new row starts out consistent for MemberAccountGuard.
            Sql("INSERT INTO va_Member_BasicInfo(MemberID,Member_Name,CardNo,Status,Shop_Code,Account_Balance,Account_Points,AccountBalance_Verification_Code,AccountPoints_Verification_Code) VALUES(@id,@id,@id,@st,'001',@b,@p,@bc,@pc)",
                "@id", id, "@st", status, "@b", balance, "@p", points,
                "@bc", guard.CreateAccountBalanceVerificationCode(id, balance, config), "@pc", guard.CreateAccountPointsVerificationCode(id, points, config));
            return id;
        }

        private static ChargeMasterInfo Bill(string memberID, string bizType, decimal charges, params ChargePaymentInfo[] payments)
        {
            // A null member makes the customer type 2, otherwise 1. Costs, Charges and PayAmount
            // are all the given total, so the payments passed in are meant to add up to it.
            var bill = new ChargeMasterInfo
            {
                MemberID = memberID, Name = memberID, Customer_Type = memberID == null ? "2" : "1", Charge_Biz_Type = bizType,
                Operate_Date = DateTime.Now, Costs = charges, Charges = charges, PayAmount = charges,
                Shop_Code = "001", Shop_Name = "总店", Operator_Code = "0000", Operator_Name = "系统管理员"
            };
            // The only item is priced at the full total with quantity 1, so item totals equal the
            // bill totals.
            bill.ChargeItems.Add(new ChargeItemInfo { Item_Type = "2", Item_Code = "S01", Item_Name = "洗车", Unit = "次", Price = charges, Quantity = 1, Costs = charges, Charges = charges });
            bill.Payments.AddRange(payments);
            return bill;
        }

        private static ChargePaymentInfo Pay(string code, decimal amount, string certificateNo = "")
        {
            // certificateNo carries the voucher instance number for pay type 10 and is otherwise
            // empty.
            return new ChargePaymentInfo { PayType_Code = code, PayType_Name = "P" + code, PayAmount = amount, Certificate_No = certificateNo };
        }

        // 会员消费：钱包扣款、按实收整数部分×系数送积分；余额不足、挂失会员被拒
        [Fact]
        public void Charge_DebitsWalletAndEarnsPoints_RefusesShortfallAndFrozen()
        {
            string member = NewMember(100m, 10);
            string bizNo, error;
            // 50 goes on pay type 2 and the remaining 49.8 on pay type 3. If the charge fails, the
            // error text becomes the assertion message.
            Assert.True(new ConsumeCharge().Charge(Bill(member, "1", 99.8m, Pay("2", 50m), Pay("3", 49.8m)), config, out bizNo, out error, null), error);

            var info = new Member().GetEntity(member);
            // Only the pay type 2 part leaves the wallet: 100 − 50 = 50.
            Assert.Equal(50m, info.Account_Balance);
            // Only the whole part of 99.8 counts, so 99 times the consume-donation factor is added
            // to the starting 10 points.
            Assert.Equal(10 + 99 * config.BizConfigInfo.Point_XS_Consume_Donate, info.Account_Points);
            // The points verification code must still match the stored points after the update.
            Assert.True(new MemberAccountGuard().CheckAccountPoints(member, config));
            Assert.Equal(99.8m, info.Total_Consume_Amount);

            // The balance is now 50, so a 60 wallet payment must be refused with the shortfall
            // message.
            Assert.False(new ConsumeCharge().Charge(Bill(member, "1", 60m, Pay("2", 60m)), config, out bizNo, out error, null));
            Assert.Contains("不足", error);
            // A member created with status 2 must be refused with the reported-lost message even
            // though its balance covers the bill.
            string frozen = NewMember(100m, 0, "2");
            Assert.False(new ConsumeCharge().Charge(Bill(frozen, "1", 10m, Pay("3", 10m)), config, out bizNo, out error, null));
            Assert.Contains("挂失", error);
        }

        // 计次卡消费：按划次数量减少剩余次数，累计划次金额，同样送积分
        [Fact]
        public void PointCardCharge_CountsDown()
        {
            string member = NewMember(0m, 0);
            // The card starts with 3 of its 10 services remaining.
            Sql("INSERT INTO va_Member_PointCards(MemberID,PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price,PointCard_SrvCount,PointCard_RemainingCount,Member_Shop_Code,Status) VALUES(@m,'P1','1','洗车卡',100,10,3,'001','1')", "@m", member);
            // The card's RID is read back because the bill refers to the card by that row ID in
            // Member_PointCardID.
            int cardID = Convert.ToInt32(SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, "SELECT RID FROM va_Member_PointCards WHERE MemberID=@m",
                SQLHelper.MakeInParam("@m", SqlDbType.VarChar, member)));
            var bill = Bill(member, "2", 20m, Pay("1", 20m));
            bill.Member_PointCardID = cardID;
            bill.PointCard_ID = "P1";
            bill.PointCard_ConsumeQuantity = 2;
            string bizNo, error;
            Assert.True(new ConsumeCharge().Charge(bill, config, out bizNo, out error, null), error);

            // Consuming 2 services leaves 3 − 2 = 1.
            Assert.Equal(1, new MemberPointCard().GetEntity(cardID).PointCard_RemainingCount);
            var info = new Member().GetEntity(member);
            Assert.Equal(20m, info.Total_PointCardConsume_Amount);
            // The member started with 0 points, so the balance is just 20 times the factor.
            Assert.Equal(20 * config.BizConfigInfo.Point_XS_Consume_Donate, info.Account_Points);
        }

        // 代金券：用过一次即标记已用、计入已用数量；再用、过期、不是本人的券都被拒
        [Fact]
        public void VoucherPayment_UsedOnce_ExpiredAndOthersRefused()
        {
            string member = NewMember(0m, 0), other = NewMember(0m, 0);
            // 券代码是数字，新券取现有最大代码加一（与发行新券时一样：MAX(CAST(Voucher_Code AS INT))+1）
            object maxCode = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, "SELECT MAX(CAST(Voucher_Code AS INT)) FROM va_Voucher_Dict");
            // On an empty table MAX gives NULL, and the code starts at 1001.
            string code = (maxCode == null || maxCode == DBNull.Value ? 1001 : Convert.ToInt32(maxCode) + 1).ToString();
            // The voucher type allows one use a day on bills of at least 50, so the 60 bills below
            // qualify. Released and distributed are 3 to match the three instances, and the used
            // count starts at 0.
            Sql("INSERT INTO va_Voucher_Dict(Voucher_Code,Voucher_Name,Face_Value,Limit_MaxUseTimes_PerDay,Limit_MinConsumeAmount_PerBill,Create_Date,Released_Quantity,Distributed_Quantity,Used_Quantity) VALUES(@c,'20元券',20,1,50,@d,3,3,0)",
                "@c", code, "@d", DateTime.Today);
            Sql("INSERT INTO va_Shop_Vouchers(Voucher_Code,Shop_Code,Used_Quantity) VALUES(@c,'001',0)", "@c", code);
            // All three took effect ten days ago. A belongs to the member and expires in 30 days,
            // B belongs to the member and expired yesterday, and C belongs to the other member.
            foreach (var v in new[] { new object[] { "A", member, 30 }, new object[] { "B", member, -1 }, new object[] { "C", other, 30 } })
                Sql("INSERT INTO va_Voucher_Instances(VoucherNo,Voucher_Code,MasterID,MemberID,Customer_Type,Using_Flag,Voucher_TakeEffect_Date,Voucher_Expire_Date,Allocate_Date,Distribute_Date,Used_Date) VALUES(@n,@c,0,@m,'1','0',@b,@e,@b,@b,@b)",
                    "@n", code + v[0], "@c", code, "@m", v[1], "@b", DateTime.Today.AddDays(-10), "@e", DateTime.Today.AddDays((int)v[2]));

            string bizNo, error;
            // The 20 voucher payment uses pay type 10 with instance A as its certificate, and the
            // other 40 goes on pay type 3.
            Assert.True(new ConsumeCharge().Charge(Bill(member, "1", 60m, Pay("10", 20m, code + "A"), Pay("3", 40m)), config, out bizNo, out error, null), error);
            var voucher = new Business.Voucher.Voucher();
            Assert.Equal("1", voucher.GetVoucherInstanceEntity(code + "A").Using_Flag);
            Assert.Equal(1, voucher.GetVoucherEntity(code).Used_Quantity);

            // Paying again with A must fail with the already-used message; B and C are then
            // refused for expiry and for ownership.
            Assert.False(new ConsumeCharge().Charge(Bill(member, "1", 60m, Pay("10", 20m, code + "A"), Pay("3", 40m)), config, out bizNo, out error, null));
            Assert.Contains("已经使用过", error);
            Assert.False(new ConsumeCharge().Charge(Bill(member, "1", 60m, Pay("10", 20m, code + "B"), Pay("3", 40m)), config, out bizNo, out error, null));
            Assert.Contains("已过期", error);
            Assert.False(new ConsumeCharge().Charge(Bill(member, "1", 60m, Pay("10", 20m, code + "C"), Pay("3", 40m)), config, out bizNo, out error, null));
            Assert.Contains("拥有者", error);
        }
    }
}
