using System;
using System.Collections.Generic;
using System.Data;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;
using ConsumeEnum = PRINENOR.BizComponents.Member.Entities.Enums.MemberConsumeTransaction;
using PayType = PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType;

namespace PRINENOR.Tests
{
    /// <summary>The member jobs' rules, through the core business classes against the database (SQL Server stand-in).</summary>
    [Trait("db", "1")]
    public class MemberCoreTests
    {
        private readonly SystemConfig config = new SystemConfig { BizConfigInfo = new SystemConfig.BizConfig() };
        private readonly Member member;

        public MemberCoreTests()
        {
            WebContext.Use();
            member = new Member();
        }

        private static string Unique()
        {
            return "139" + (DateTime.Now.Ticks % 100000000).ToString("D8");
        }

        private string AddMember(string mobile, decimal balance, int points)
        {
            DateTime now = DateTime.Now;
            MemberBasicInfo m = new MemberBasicInfo
            {
                MemberName = "张三", Sex = "1", MobileNo = mobile, CardNo = "C" + mobile, CardType = "1", Password = "123456",
                Level_Code = "01", Create_Type = "1", Got_MemberCard_Flag = "1", Status = "1", Shop_Code = "0001", Shop_Name = "总店",
                BirthDate = now, Create_Date = now, Operate_Date = now, Got_MemberCard_Date = now, Last_Charge_Date = now,
                Last_Consume_Date = now, Last_Login_Date = now, Membership_ExpirationDate = now.AddYears(1)
            };
            string memberID, error;
            Assert.True(member.Add(m, true, balance, points, config, null, null, null, out memberID, out error), error);
            return memberID;
        }

        private static void InTransaction(Action<System.Data.SqlClient.SqlTransaction> work)
        {
            using (TransactionWrapper t = new TransactionWrapper(DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                t.BeginTrans();
                work(t.Transaction);
                t.Complete();
            }
        }

        [Fact]
        public void AddingAMemberHashesThePasswordAndBooksTheOpeningBalanceAndPoints()
        {
            string id = AddMember(Unique(), 100m, 50);
            MemberBasicInfo m = member.GetEntity(id);
            Assert.Equal(SecurityHelper.Encrypt("123456", CryptProvider.MD5), m.Password);
            Assert.Equal(100m, m.Account_Balance);
            Assert.Equal(50, m.Account_Points);
            Assert.True(new MemberAccountGuard().CheckAccountBalance(id, m.Account_Balance, m.AccountBalance_Verification_Code, config));
            Assert.Equal(1, new MemberAccountBook().GetDataListCnt("MemberID='" + id + "'"));
            Assert.True(member.CheckPassword(id, "123456"));
        }

        [Fact]
        public void AddRefusesATakenMobileNoAndANonZeroStartingBalance()
        {
            string mobile = Unique();
            AddMember(mobile, 0m, 0);
            DateTime now = DateTime.Now;
            MemberBasicInfo again = new MemberBasicInfo { MobileNo = mobile, CardNo = "X" + mobile, Create_Date = now };
            string id, error;
            Assert.False(member.Add(again, true, 0m, 0, config, null, null, null, out id, out error));
            Assert.Contains("手机号[" + mobile + "]已经存在", error);

            MemberBasicInfo rich = new MemberBasicInfo { MobileNo = Unique() + "1", Account_Balance = 5m };
            Assert.False(member.Add(rich, true, 0m, 0, config, null, null, null, out id, out error));
            Assert.Contains("Account_Balance", error);
        }

        [Fact]
        public void AChargeIsBookedBeforeAndAfterAndAnOverdraftOrATamperedBalanceIsRefused()
        {
            string id = AddMember(Unique(), 100m, 0);
            MemberAccountBook book = new MemberAccountBook();
            InTransaction(t => Assert.True(book.Add(id, 30m, DateTime.Now, "op", "操作员", "0001", "总店", "充值", config, t)));
            DataTable rows = book.GetDataList("MemberID='" + id + "'", "RID DESC");
            Assert.Equal(130m, Convert.ToDecimal(rows.Rows[0]["After_Amount"]));
            Assert.Equal(100m, Convert.ToDecimal(rows.Rows[0]["Pre_Amount"]));
            Assert.Equal(130m, member.GetEntity(id).Account_Balance);

            Exception overdraft = Assert.Throws<Exception>(() => InTransaction(t => book.Add(id, -500m, DateTime.Now, "op", "操作员", "0001", "总店", "", config, t)));
            Assert.Contains("不足", overdraft.Message);

            SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,
                "UPDATE va_Member_BasicInfo SET Account_Balance=999 WHERE MemberID=@MemberID", SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, id));
            Exception tampered = Assert.Throws<Exception>(() => InTransaction(t => book.Add(id, 1m, DateTime.Now, "op", "操作员", "0001", "总店", "", config, t)));
            Assert.Contains("余额异常", tampered.Message);
        }

        private static MemberConsumeTransactionInfo Consumption(string id, decimal wallet, decimal points)
        {
            DateTime now = DateTime.Now;
            return new MemberConsumeTransactionInfo
            {
                MemberID = id, Consume_Type = ((int)ConsumeEnum.ConsumeType.ConsumeInMemberShop).ToString(), Settle_Type = ((int)ConsumeEnum.SettleType.ByChargeItem).ToString(),
                Merchant_BizNo = "T" + now.Ticks, Consume_Date = now, Upload_Date = now, Consume_Amount = wallet + points, Pay_Amount = wallet + points,
                Operator_Code = "op", Operator_Name = "操作员", Shop_Code = "0001", Shop_Name = "总店",
                Items = new List<MemberConsumeItemInfo> { new MemberConsumeItemInfo { Item_Type = "1", Item_Code = "S01", Item_Name = "洗车", Price = wallet + points, Quantity = 1, Charges = wallet + points } },
                Payments = new List<MemberConsumePaymentInfo>
                {
                    new MemberConsumePaymentInfo { PayType_Code = ((int)PayType.Wallet).ToString(), PayType_Name = "余额", PayAmount = wallet },
                    new MemberConsumePaymentInfo { PayType_Code = ((int)PayType.Point).ToString(), PayType_Name = "积分", PayAmount = points }
                }
            };
        }

        [Fact]
        public void AConsumePaidByWalletAndPointsLowersBothAndCountsTowardTheMemberTotals()
        {
            string id = AddMember(Unique(), 100m, 50);
            MemberConsumeTransactionInfo consume = Consumption(id, 40m, 20m);
            MemberBasicInfo info;
            string error = null;
            Assert.True(member.ConsumePrepare(consume, config, out info, out error), error);
            Assert.Equal(20, consume.Cost_Points);
            InTransaction(t => Assert.True(member.Consume(consume, config, t, out error), error));

            MemberBasicInfo after = member.GetEntity(id);
            Assert.Equal(60m, after.Account_Balance);
            Assert.Equal(30, after.Account_Points);
            Assert.Equal(1m, after.Total_Consume_Count);
            Assert.Equal(60m, after.Total_Consume_Amount);
            Assert.True(new MemberAccountGuard().CheckAccountPoints(id, after.Account_Points, after.AccountPoints_Verification_Code, config));

            Assert.False(member.ConsumePrepare(Consumption(id, 80m, 0m), config, out info, out error));
            Assert.Contains("不足", error);
            Assert.False(member.ConsumePrepare(Consumption(id, 0m, 31m), config, out info, out error));
            Assert.Contains("积分", error);
        }

        [Fact]
        public void ASelfPasswordChangeNeedsTheOldPasswordAndANewOne()
        {
            string id = AddMember(Unique(), 0m, 0);
            string error;
            Assert.False(member.UpdatePasswordBySelf(id, "654321", "888888", out error));
            Assert.Equal("旧密码错误！", error);
            Assert.False(member.UpdatePasswordBySelf(id, "123456", "123456", out error));
            Assert.Contains("不能相同", error);
            Assert.True(member.UpdatePasswordBySelf(id, "123456", "888888", out error), error);
            Assert.True(member.CheckPassword(id, "888888"));
            Assert.False(member.CheckPassword(id, "123456"));
        }
    }
}
