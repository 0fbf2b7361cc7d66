/*
 * Drives the consume and member-info interface pages of a running site over HTTP and checks both
 * the replies and the database afterwards. Members are inserted directly with valid verification
 * codes. Every request carries a key from Key, which encrypts a password, a fixed code and the
 * current time; the pages check both the password and the key's age. A consume is four posts
 * sharing one bizno: master, items, payments, then settle. On success settle replies "ok|" plus
 * the business number, which is used to read the saved charge back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Interface.Tests
{
    /// <summary>
    /// 019 会员消费接口、020 会员信息接口，在运行中的站点上（地址取 PRINENOR_SITE_URL，默认 http://127.0.0.1:8080）。
    /// 会员经018业务类直接建在数据库中（tests/TestSupport/yingsmember.config）。
    /// </summary>
    [Trait("site", "1")]
    public class InterfaceJobsTests
    {
        /// <summary>
        /// The trailing slash is trimmed so that adding "/" and the page name never doubles it.
        /// </summary>
        private static readonly string BaseUrl = (Environment.GetEnvironmentVariable("PRINENOR_SITE_URL") ?? "http://127.0.0.1:8080").TrimEnd('/');
        private readonly HttpClient http = new HttpClient();
        private readonly SystemConfig config;

        public InterfaceJobsTests()
        {
            PRINENOR.Tests.WebContext.Use();
            SystemConfig.Load(out config);
        }

        // 接口密码：“密码|代码|时间戳”经DES加密
        private static string Key(string password = "YOUR_INTERFACE_PASSWORD", int hoursAgo = 0)
        {
            // The timestamp is local time shifted back by hoursAgo, and a two-hour-old key is
            // expected to be refused. The encrypted text is URL-escaped because it is placed in
            // the query string.
            return Uri.EscapeDataString(SecurityHelper.Encrypt(password + "|T|" + DateTime.Now.AddHours(-hoursAgo).ToString("yyyy-MM-dd HH:mm:ss"), CryptProvider.DES));
        }

        private string Call(string page, string query, Dictionary<string, string> form = null)
        {
            string url = BaseUrl + "/" + page + "?" + query;
            // POSTs the form when one is given, otherwise GETs. .Result blocks on each async step,
            // and the body is returned whatever the status code.
            HttpResponseMessage r = form == null ? http.GetAsync(url).Result : http.PostAsync(url, new FormUrlEncodedContent(form)).Result;
            return r.Content.ReadAsStringAsync().Result;
        }

        // 建一个带余额/积分校验码的会员，返回会员ID（也作卡号，手机号为 "M"+ID）
        private string NewMember(decimal balance)
        {
            string id = "I" + Guid.NewGuid().ToString("N").Substring(0, 9);
            var guard = new MemberAccountGuard();
            // The member is created at level 01 with 0 points, and the points code is computed for
            // 0 to match.
            SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                "INSERT INTO va_Member_BasicInfo(MemberID,Member_Name,CardNo,MobileNo,Status,Shop_Code,Level_Code,Create_Date,Account_Balance,Account_Points,AccountBalance_Verification_Code,AccountPoints_Verification_Code) VALUES(@id,@id,@id,@m,'1','001','01',@d,@b,0,@bc,@pc)",
                SQLHelper.MakeInParam("@id", SqlDbType.VarChar, id), SQLHelper.MakeInParam("@m", SqlDbType.VarChar, "M" + id),
                SQLHelper.MakeInParam("@d", SqlDbType.DateTime, DateTime.Now), SQLHelper.MakeInParam("@b", SqlDbType.Decimal, balance),
                SQLHelper.MakeInParam("@bc", SqlDbType.VarChar, guard.CreateAccountBalanceVerificationCode(id, balance, config)),
                SQLHelper.MakeInParam("@pc", SqlDbType.VarChar, guard.CreateAccountPointsVerificationCode(id, 0, config)));
            return id;
        }

        // 写入临时单据（主表、两条明细、钱包付款）后结算
        private string PostConsume(string memberID, string bizNo)
        {
            string q = "interfacekey=" + Key() + "&bizno=" + bizNo;
            // The bill totals 60 and 55 is actually charged. The items below add up to 20 + 35 =
            // 55, paid in one 55 payment of type 2.
            Assert.Equal("ok", Call("post_consume_master.aspx", q, new Dictionary<string, string> {
                { "hfShopCode", "001" }, { "hfEmployeeID", "0000" }, { "hfEmployeeName", "系统管理员" }, { "hfMemberName", "张三" }, { "hfMemberID", memberID },
                { "hfCardNo", memberID }, { "hfMobileNo", "" }, { "hfTotalAmount", "60" }, { "hfChargeAmount", "55" }, { "txtRealChargeAmount", "55" }, { "txtRemark", "" } }));
            // Each field holds comma-separated values, one per item in the same order, so ","
            // stands for two blank waiter entries.
            Assert.Equal("ok", Call("post_consume_items.aspx", q, new Dictionary<string, string> {
                { "hfItemType", "2,2" }, { "hfItemCategory", "A,A" }, { "hfItemName", "洗车,打蜡" }, { "hfItemCode", "S01,S02" }, { "hfUnit", "次,次" }, { "hfPrice", "20,40" },
                { "txtFinalPrice", "20,35" }, { "txtQuantity", "1,1" }, { "hfAmount", "20,35" }, { "txtWaiterName", "," }, { "hfWaiterCode", "," }, { "hfDonate", "0,0" } }));
            Assert.Equal("ok", Call("post_consume_payments.aspx", q, new Dictionary<string, string> { { "hfPayAmount", "55" }, { "ddlPayTypes", "2" }, { "hfVoucherNo", "" } }));
            // Settle's reply is returned unchecked so callers can assert either success or
            // refusal.
            return Call("post_consume_settle.aspx", q);
        }

        [Fact]
        public void Consume_PostedSettled_ReadBack()
        {
            string member = NewMember(100m), bizNo = "B" + member;
            string reply = PostConsume(member, bizNo);
            Assert.StartsWith("ok|", reply);

            // Substring(3) drops the "ok|" prefix to leave the business number.
            var charge = new ChargeMaster().GetEntityByBizNo(reply.Substring(3));
            Assert.Equal(member, charge.MemberID);
            Assert.Equal(55m, charge.Charges);
            DataTable items = new ChargeMaster().GetChargeItemDataList(charge.Charge_ID);
            // Items are expected in posting order at their final prices, 20 and 35, not the list
            // prices 20 and 40.
            Assert.Equal("洗车:20.00,打蜡:35.00", string.Join(",", items.AsEnumerable().Select(i => i["Item_Name"] + ":" + i["ItemCharges"])));
            // 100 − 55 paid from the wallet = 45.
            Assert.Equal(45m, new Member().GetEntity(member).Account_Balance);
        }

        [Fact]
        public void MemberInfo_ByCardOrMobile_Json()
        {
            string member = NewMember(12.5m);
            string json = Call("get_memberinfo_json.aspx", "interfacekey=" + Key() + "&keytype=cardno&key=" + member);
            Assert.Contains("\"memberID\":\"" + member + "\"", json);
            // The balance of 12.5 is expected with two decimals, and the level name is the one for
            // level 01.
            Assert.Contains("\"accountbalance\":\"12.50\"", json);
            Assert.Contains("\"levelname\":\"普通会员\"", json);
            // The mobile lookup uses "M" plus the ID, as NewMember stored it.
            Assert.Contains("\"memberID\":\"" + member + "\"", Call("get_memberinfo_json.aspx", "interfacekey=" + Key() + "&keytype=mobileno&key=M" + member));
        }

        // 接口密码：错误密码、过期时间戳被拒（两个接口同一规则）
        [Fact]
        public void InterfaceKey_WrongPasswordOrExpired_Refused()
        {
            Assert.Equal("ok", Call("interface_test.aspx", "interfacekey=" + Key()));
            // The test page answers a wrong password with a message, while the member-info page
            // answers only "error".
            Assert.Equal("接口调用密码无效！", Call("interface_test.aspx", "interfacekey=" + Key("wrong")));
            // The settle page gives the timestamp message even though bizno X does not exist.
            Assert.Equal("时间戳无效！", Call("post_consume_settle.aspx", "interfacekey=" + Key(hoursAgo: 2) + "&bizno=X"));
            Assert.Equal("error", Call("get_memberinfo_json.aspx", "interfacekey=" + Key("wrong") + "&keytype=cardno&key=X"));
        }

        // 结算：会员不存在则拒绝，临时单据照样清除
        [Fact]
        public void Settle_UnknownMember_RefusedAndCleared()
        {
            string bizNo = "B" + Guid.NewGuid().ToString("N").Substring(0, 9);
            // The master, items and payments posts all answer "ok" for an unknown member; only
            // settle refuses it.
            Assert.Equal("该会员不存在或已经删除!", PostConsume("NOBODY", bizNo));
            Assert.Equal(0, Convert.ToInt32(SQLHelper.ExecuteScalar(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                "SELECT COUNT(*) FROM va_MC_Master WHERE BizNo=@b", SQLHelper.MakeInParam("@b", SqlDbType.VarChar, bizNo))));
        }

        // 会员信息：查无则空串；卡号/手机精确不中时模糊查询，多于一条为 MANYROWS；未知 keytype 为 error
        [Fact]
        public void MemberInfo_NotFoundFuzzyManyRowsAndBadKeyType()
        {
            string a = NewMember(0m), b = NewMember(0m);
            string q = "get_memberinfo_json.aspx";
            // NOBODY matches no card exactly or fuzzily, so the reply is empty.
            Assert.Equal("", Call(q, "interfacekey=" + Key() + "&keytype=cardno&key=NOBODY"));
            Assert.Contains("\"memberID\":\"" + a + "\"", Call(q, "interfacekey=" + Key() + "&keytype=cardno&key=" + a.Substring(1)));
            // "MI" matches the mobile of every test member, including the two just created, so
            // more than one row is found.
            Assert.Equal("MANYROWS", Call(q, "interfacekey=" + Key() + "&keytype=mobileno&key=MI"));
            // "name" is not an accepted keytype.
            Assert.Equal("error", Call(q, "interfacekey=" + Key() + "&keytype=name&key=" + a));
        }
    }
}
