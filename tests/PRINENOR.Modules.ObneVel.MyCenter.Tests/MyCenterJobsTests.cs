/*
 * Tests the member self-service centre, desktop and mobile, on a running site, signing in through
 * the member's own login pages. Members, gifts, notices and account records are inserted straight
 * into the database through Sql. NewMember also writes the balance and points verification codes
 * made with the loaded SystemConfig. Tests then read the centre's lists, through the desktop page
 * callback or the mobile ?act=PageTo post, and check the figures and refusals the site returns.
 * Gift orders are built by Order in the comma-joined shape the settlement form posts, and points
 * are read back through the Member business class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Tests;
using PRINENOR.Utils;
using Xunit;

namespace PRINENOR.Modules.ObneVel.MyCenter.Tests
{
    /// <summary>
    /// 021/022 会员自助平台（/modules/mycenter/、/modules/mycentermobile/），在运行中的站点上，以会员自己的登录页登录。
    /// 会员、礼品、公告和流水记录（后台与收银所产生的）经 tests/TestSupport/yingsmember.config 直接写入数据库。
    /// </summary>
    [Trait("site", "1")]
    public class MyCenterJobsTests
    {
        private const string Desk = "/modules/mycenter/", Mobile = "/modules/mycentermobile/";
        /// <summary>
        /// Loaded in the constructor and used by NewMember to compute verification codes for the
        /// inserted balance and points.
        /// </summary>
        private readonly SystemConfig config;

        public MyCenterJobsTests()
        {
            // WebContext.Use runs before SystemConfig.Load. xUnit builds a new instance, and so
            // reloads the config, for each test.
            WebContext.Use();
            SystemConfig.Load(out config);
        }

        /// <summary>
        /// The arguments alternate parameter name and value. DateTime values map to DateTime, int
        /// to Int, and anything else to NVarChar. The first column of the first row, if any, is
        /// returned.
        /// </summary>
        private static object Sql(string sql, params object[] nameValues)
        {
            var ps = new List<System.Data.SqlClient.SqlParameter>();
            for (int i = 0; i < nameValues.Length; i += 2)
                ps.Add(SQLHelper.MakeInParam((string)nameValues[i], nameValues[i + 1] is DateTime ? SqlDbType.DateTime : nameValues[i + 1] is int ? SqlDbType.Int : SqlDbType.NVarChar, nameValues[i + 1]));
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql, ps.ToArray());
        }

        // 会员（不存密码：以手机号后六位登录），余额100、积分 points，带校验码；返回手机号
        private string NewMember(int points, out string memberID)
        {
            // The ID is "C" plus the first nine hex digits of a new GUID, and it is also written
            // as the card number.
            string id = memberID = "C" + Guid.NewGuid().ToString("N").Substring(0, 9);
            // Gives "139" plus eight digits, 11 digits in all. The member signs in with
            // Substring(5), the last six: "13912345678" gives "345678".
            string mobile = "139" + new Random(Guid.NewGuid().GetHashCode()).Next(10000000, 99999999);
            var guard = new MemberAccountGuard();
            // The verification codes are made from the same ID, balance of 100 and points that the
            // row stores.
            Sql("INSERT INTO va_Member_BasicInfo(MemberID,Member_Name,CardNo,MobileNo,Status,Shop_Code,Shop_Name,Level_Code,Create_Date,Account_Balance,Account_Points,AccountBalance_Verification_Code,AccountPoints_Verification_Code) VALUES(@id,@n,@id,@m,'1','001','总店','01',@d,100,@p,@bc,@pc)",
                "@id", id, "@n", "会员" + id, "@m", mobile, "@d", DateTime.Now, "@p", points,
                "@bc", guard.CreateAccountBalanceVerificationCode(id, 100m, config), "@pc", guard.CreateAccountPointsVerificationCode(id, points, config));
            return mobile;
        }

        // 登录页回发；登录成功时转到 default.aspx（LoggedIn）
        private static string Login(SiteClient c, string mobile, string password, string path = Desk + "login.aspx")
        {
            // The login page is fetched first so its state can be posted back with the
            // credentials.
            return c.PostBack(path, c.Get(path), new Dictionary<string, string> { { "txtMobileNo", mobile }, { "txtPassword", password }, { "btnSubmit", "登录" } });
        }

        private static bool LoggedIn(SiteClient c)
        {
            // True only for a 302 to the desktop default page, so a mobile login, which lands
            // elsewhere, does not count.
            return c.Status == HttpStatusCode.Found && c.Location == Desk + "default.aspx";
        }

        private SiteClient SignedIn(int points, out string memberID)
        {
            var c = new SiteClient();
            string mobile = NewMember(points, out memberID);
            Login(c, mobile, mobile.Substring(5));
            Assert.True(LoggedIn(c));
            return c;
        }

        // 桌面列表：页面回调 PageTo 返回的行
        private static string Rows(SiteClient c, string path)
        {
            // Posts the callback argument "PageTo||1", which asks for the list's first page as the
            // page callback returns it.
            return c.PostBack(path, c.Get(path), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo||1" } });
        }

        // 手机列表：?act=PageTo，参数取自页面的隐藏域
        private static string MobileRows(SiteClient c, string path)
        {
            string page = c.Get(path);
            // Needs id, then name, then value, in that order within the tag. A field it cannot
            // find is posted as an empty string.
            Func<string, string> hf = n => { Match m = Regex.Match(page, "id=\"" + n + "\" name=\"\\w+\" value=\"([^\"]*)\""); return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : ""; };
            return c.Post(path + "?act=PageTo", new Dictionary<string, string> { { "pageIndex", hf("hfCurrPage") }, { "rdCnt", hf("hfRdCnt") },
                { "pageSize", hf("hfPageSize") }, { "sqlCondition", hf("hfSQLCondition") }, { "customArgs", hf("hfCustomArgs") } });
        }

        private static string NewGift(int points, int stock, string released = "1")
        {
            // Masking with 0x3FFFFFF keeps the hash at 0 to 67108863, which D8 pads to eight
            // digits. A hash part of 12345 gives "900012345".
            string code = "9" + (Guid.NewGuid().GetHashCode() & 0x3FFFFFF).ToString("D8");
            // The gift needs a row in both the gift dictionary and the gift shop. released "0"
            // lists it as withdrawn.
            Sql("INSERT INTO va_Gift_Dict(Item_Type,Item_Code,Item_Name,Unit,Cost_Points,Status,Category_Code) VALUES('1',@c,@c,'个',@p,'1','01')", "@c", code, "@p", points);
            Sql("INSERT INTO va_GiftShop_Gifts(Item_Code,Cost_Points,Stock_Count,Is_Released,Add_Date,Total_Order_Times,Total_Order_Count) VALUES(@c,@p,@s,@r,@d,0,0)",
                "@c", code, "@p", points, "@s", stock, "@r", released, "@d", DateTime.Now);
            return code;
        }

        // 结算页 ?act=save 的表单（购物车所带的明细），每项 "编码:分值:数量"
        private static Dictionary<string, string> Order(string address, params string[] lines)
        {
            // hfItemPic gets one empty entry per line, so n lines need n − 1 commas. Calling with
            // no lines makes the count −1, which throws.
            var f = new Dictionary<string, string> { { "txtName", "收货人" }, { "txtMobileNo", "13900000000" }, { "txtPhone", "" }, { "province1", "32|江苏" },
                { "city1", "3201|南京" }, { "zone1", "" }, { "txtAddress", address }, { "hfItemPic", new string(',', lines.Length - 1) } };
            var cols = new[] { "hfItemType", "hfItemCategory", "hfItemName", "hfItemCode", "hfUnit", "hfPrice", "txtQuantity", "hfAmount" };
            var vals = new List<string>[cols.Length];
            for (int i = 0; i < cols.Length; i++) vals[i] = new List<string>();
            decimal total = 0;
            foreach (string line in lines)
            {
                string[] p = line.Split(':');
                // Each line is code:points:quantity. "X:100:2" gives an amount of 200.
                decimal amount = decimal.Parse(p[1]) * decimal.Parse(p[2]);
                total += amount;
                string[] v = { "1", "01", p[0], p[0], "个", p[1], p[2], amount.ToString() };
                for (int i = 0; i < cols.Length; i++) vals[i].Add(v[i]);
            }
            // Every column is comma-joined in the same line order, so the nth entry of each field
            // describes the same item.
            for (int i = 0; i < cols.Length; i++) f[cols[i]] = string.Join(",", vals[i]);
            // For a + ":100:2" and b + ":150:1" the total is 350. That matches the 350.00 order
            // listed and the 500 − 350 = 150 points left.
            f["hfTotalAmount"] = total.ToString();
            return f;
        }

        private static int Points(string memberID) { return new Member().GetEntity(memberID).Account_Points; }

        [Fact]
        public void Login_WrongPasswordThenRight_SeesOwnFigures()
        {
            var c = new SiteClient();
            // The member starts with 30 points and a balance of 100, which the home page must
            // show.
            string member, mobile = NewMember(30, out member);
            Assert.Contains("密码错误！", Login(c, mobile, "000000"));
            Assert.False(LoggedIn(c));
            Login(c, mobile, mobile.Substring(5));
            Assert.True(LoggedIn(c));
            string home = c.Get(Desk + "default.aspx");
            Assert.Contains("会员" + member, home);
            Assert.Contains("余额：100.00 积分：30", home);
            Assert.Contains(mobile, c.Get(Desk + "memberinfo/member_basicinfo.aspx"));
        }

        // 入口的会员登录页（015 entry/member_login.aspx）：手机号、姓名与密码（未设置时为手机号后六位）相符即进入会员自助平台
        [Fact]
        public void EntryMemberLogin_MobileNameAndPassword_OpensCentre()
        {
            var c = new SiteClient();
            string member, mobile = NewMember(0, out member), path = "/entry/member_login.aspx";
            Func<string, string, string> login = (name, password) => c.PostBack(path, c.Get(path), new Dictionary<string, string> { { "txtMobileNo", mobile }, { "txtMemberName", name }, { "txtPassword", password }, { "btnSubmit", "登录" } });
            Assert.Contains("手机号、姓名或密码错误！", login("别人", mobile.Substring(5)));
            Assert.Contains("手机号、姓名或密码错误！", login("会员" + member, "000000"));
            Assert.False(LoggedIn(c));
            login("会员" + member, mobile.Substring(5));
            Assert.True(LoggedIn(c));
            Assert.Contains("会员" + member, c.Get(Desk + "default.aspx"));
        }

        [Fact]
        public void Records_AccountPointsChargesConsumption_Listed()
        {
            string member;
            var c = SignedIn(0, out member);
            DateTime d = DateTime.Now.AddDays(-1);
            Sql("INSERT INTO va_Member_Account_Book(MemberID,This_Amount,Pre_Amount,After_Amount,Operate_Date,Operator_Code,Shop_Name,Remark) VALUES(@m,100,0,100,@d,'admin','总店','充值入账')", "@m", member, "@d", d);
            Sql("INSERT INTO va_Member_Point_Book(MemberID,This_Quantity,Pre_Quantity,After_Quantity,Operate_Date,Operator_Code,Shop_Name,Remark) VALUES(@m,8,0,8,@d,'admin','总店','消费送分')", "@m", member, "@d", d);
            Sql("INSERT INTO va_Member_WalletCharges(Bill_Status,Bill_Type,MemberID,Name,Charge_Amount,Donate_Amount,Pay_Amount,Charge_Date,Operator_Code,Shop_Name,BizNo,PayType_Name) VALUES('1','1',@m,@m,100,5,100,@d,'admin','总店',@b,'现金')", "@m", member, "@d", d, "@b", "CZ" + member);
            Sql("INSERT INTO va_Charge_Master(BizNo,MemberID,Charge_Biz_Type,Operate_Date,Costs,Discounts,Charges,PayType_Desc,Shop_Name,Operator_Code,Bill_Status,Bill_Type) VALUES(@b,@m,'1',@d,30,2,28,'钱包','总店','admin','1','1')", "@m", member, "@d", d, "@b", "XF" + member);

            Assert.Contains("充值入账", Rows(c, Desk + "memberinfo/member_accountbook_list.aspx"));
            Assert.Contains("消费送分", Rows(c, Desk + "memberinfo/member_pointbook_list.aspx"));
            Assert.Contains("CZ" + member, Rows(c, Desk + "memberinfo/member_walletcharge_list.aspx"));
            Assert.Contains("XF" + member, Rows(c, Desk + "memberinfo/member_chargebook_list.aspx"));
            // The point card list must not show the XF consumption slip, which has Charge_Biz_Type
            // 1.
            Assert.DoesNotContain("XF", Rows(c, Desk + "memberinfo/member_pointcard_chargebook_list.aspx"));
            // 消费单的明细（“明细”链接的 masterid）只给单上的会员看
            string xf = Sql("SELECT Charge_ID FROM va_Charge_Master WHERE BizNo=@b", "@b", "XF" + member).ToString(), other;
            var o = SignedIn(0, out other);
            Assert.DoesNotContain("该记录不存在", Rows(c, Desk + "memberinfo/member_chargebookitem_list.aspx?masterid=" + xf));
            Assert.Contains("该记录不存在或已经删除!", Rows(o, Desk + "memberinfo/member_chargebookitem_list.aspx?masterid=" + xf));
            Assert.Contains("该记录不存在或已经删除!", o.Post(Mobile + "mainbiz/memberinfo/member_consume_detail.aspx?act=PageTo", new Dictionary<string, string> { { "pageIndex", "1" }, { "customArgs", xf } }));
            // 计次卡的划次记录（卡列表的“划次记录”链接）：该卡（Member_PointCardID）的划次单
            Sql("INSERT INTO va_Charge_Master(BizNo,MemberID,Charge_Biz_Type,Operate_Date,Costs,Discounts,Charges,PayType_Desc,Shop_Name,Operator_Code,Bill_Status,Bill_Type,Member_PointCardID,PointCard_Name,PointCard_ConsumeQuantity) VALUES(@b,@m,'2',@d,0,0,0,'计次卡','总店','admin','1','1',7,'次卡',3)", "@m", member, "@d", d, "@b", "HC" + member);
            Assert.Contains("HC" + member, Rows(c, Desk + "memberinfo/member_pointcardconsume_items.aspx?member_pointcardid=7"));
        }

        [Fact]
        public void ChangePassword_ThenOnlyNewOneSignsIn()
        {
            var c = new SiteClient();
            string member, mobile = NewMember(0, out member), act = Desk + "change_password.aspx?act=changepwd";
            Login(c, mobile, mobile.Substring(5));
            Func<string, string, string, string> change = (o, n, f) => c.Post(act, new Dictionary<string, string> { { "txtOldPassword", o }, { "txtNewPassword", n }, { "txtNewPasswordConfirm", f } });
            // The member row stores no password, so an empty old password is accepted for the
            // first change. Length and match are checked first.
            Assert.Equal("01|新密码长度不能少于6位!", change("", "abc", "abc"));
            Assert.Equal("01|两次输入的新密码不一致!", change("", "abc123", "abc124"));
            Assert.Equal("ok", change("", "abc123", "abc123"));
            // Once a password is set, a wrong old one is refused. After that only the new password
            // signs in.
            Assert.Equal("旧密码错误!", change("wrong1", "xyz789", "xyz789"));
            var again = new SiteClient();
            Assert.Contains("密码错误！", Login(again, mobile, mobile.Substring(5)));
            Login(again, mobile, "abc123");
            Assert.True(LoggedIn(again));
        }

        [Fact]
        public void GiftShop_Exchange_DeductsPointsAndListsOrder()
        {
            string member;
            var c = SignedIn(500, out member);
            // Both gifts are created fresh, so their codes appear in no earlier order.
            string a = NewGift(100, 10), b = NewGift(150, 5);
            Assert.Contains(a, Rows(c, Desk + "giftshop/gift_list.aspx"));
            string reply = c.Post(Desk + "giftshop/settle.aspx?act=save", Order("中山路1号", a + ":100:2", b + ":150:1"));
            Assert.StartsWith("ok|", reply);
            // 500 − (100 × 2 + 150 × 1) = 150.
            Assert.Equal(150, Points(member));
            string rows = Rows(c, Desk + "giftshop/myorder_list.aspx");
            Assert.Contains("350.00", rows);
            Assert.Contains("<td>待确认</td>", rows);
            string view = c.Get(Desk + "giftshop/order_view.aspx?RID=" + reply.Substring(3));
            Assert.Contains(a, view);
            Assert.Contains(b, view);
            // Gift a started with a stock of 10, and two were ordered.
            Assert.Equal(8m, Convert.ToDecimal(Sql("SELECT Stock_Count FROM va_GiftShop_Gifts WHERE Item_Code=@c", "@c", a)));
        }

        [Fact]
        public void Activity_ReadNotice_CountsHit()
        {
            string member;
            var c = SignedIn(0, out member);
            string title = "活动" + member;
            Sql("INSERT INTO va_Announcements(Title,Content,Status,Row_State,Announcement_Type,Create_Date,Release_Date,Hits,Is_SetTop,Is_Highlight) VALUES(@t,'会员日全场九折','2','1','2',@d,@d,0,'0','0')", "@t", title, "@d", DateTime.Now);
            string rid = Convert.ToString(Sql("SELECT RID FROM va_Announcements WHERE Title=@t", "@t", title));
            Assert.Contains(title, Rows(c, Desk + "activity/announcement_list.aspx"));
            Assert.Contains("会员日全场九折", c.Get(Desk + "activity/announcement_view.aspx?RID=" + rid));
            Assert.Contains("会员日全场九折", c.Get(Mobile + "activity/announcement_view.aspx?RID=" + rid));
            // One desktop view and one mobile view take Hits from 0 to 2.
            Assert.Equal(2, Convert.ToInt32(Sql("SELECT Hits FROM va_Announcements WHERE RID=@r", "@r", int.Parse(rid))));
            Assert.Equal("该记录不存在或已经删除!", c.Get(Desk + "activity/announcement_view.aspx?RID=-5"));
        }

        [Fact]
        public void Logout_EndsTheSession()
        {
            string member;
            var c = SignedIn(0, out member);
            // After logout, both the desktop and mobile pages redirect to their own sign-in pages.
            c.Get(Desk + "logout.aspx");
            c.Get(Desk + "default.aspx");
            Assert.Equal(Desk + "login.aspx", c.Location);
            c.Get(Mobile + "mainbiz/config.aspx");
            Assert.Equal(Mobile + "login.aspx", c.Location);
            // the mobile centre's 退出 ends it too, back at the mobile sign-in
            string mobile = NewMember(0, out member);
            Login(c, mobile, mobile.Substring(5), Mobile + "login.aspx");
            c.Get(Mobile + "logout.aspx");
            Assert.Equal(Mobile + "login.aspx", c.Location);
            c.Get(Mobile + "mainbiz/config.aspx");
            Assert.Equal(Mobile + "login.aspx", c.Location);
        }

        [Fact]
        public void Mobile_SignIn_SeesFiguresAndRecords()
        {
            var c = new SiteClient();
            string member, mobile = NewMember(40, out member);
            Assert.Contains("txtMobileNo", c.Get(Mobile + "login.aspx"));
            Login(c, mobile, mobile.Substring(5), Mobile + "login.aspx");
            // The mobile sign-in redirects to mainbiz/config.aspx, so LoggedIn would be false
            // here.
            Assert.Equal(Mobile + "mainbiz/config.aspx", c.Location);   // the mobile sign-in lands on the mobile centre
            string config = c.Get(Mobile + "mainbiz/config.aspx");
            Assert.Contains("余额：100.00 积分：40", config);
            Assert.Contains("giftshop/gift_list.aspx", config);
            Sql("INSERT INTO va_Member_Point_Book(MemberID,This_Quantity,Pre_Quantity,After_Quantity,Operate_Date,Operator_Code,Shop_Name,Remark) VALUES(@m,40,0,40,@d,'admin','总店','手机可见')", "@m", member, "@d", DateTime.Now);
            Assert.Contains("手机可见", MobileRows(c, Mobile + "mainbiz/memberinfo/member_pointbook_list.aspx"));
            Assert.Contains(mobile, c.Get(Mobile + "mainbiz/memberinfo/member_basicinfo.aspx"));
        }

        [Fact]
        public void Mobile_ChangePasswordAndExchangeGift()
        {
            string member;
            var c = SignedIn(300, out member);
            // An empty old password is accepted because none is stored. Then 300 − 120 × 2 = 60
            // points must remain.
            Assert.Equal("ok", c.Post(Mobile + "mainbiz/change_password.aspx?act=changepwd", new Dictionary<string, string> { { "txtOldPassword", "" }, { "txtNewPassword", "mob456" }, { "txtNewPasswordConfirm", "mob456" } }));
            string g = NewGift(120, 3);
            Assert.StartsWith("ok|", c.Post(Mobile + "giftshop/settle.aspx?act=save", Order("人民路2号", g + ":120:2")));
            Assert.Equal(60, Points(member));
        }

        // 兑换规则：积分不足、礼品已下架、库存不足、地址为空均拒绝，且不扣积分
        [Fact]
        public void GiftShop_Refusals_LeavePointsAlone()
        {
            string member;
            var c = SignedIn(200, out member);
            string ok = NewGift(100, 1), off = NewGift(10, 5, "0"), save = Desk + "giftshop/settle.aspx?act=save";
            // 100 × 3 = 300 exceeds the 200 points held.
            Assert.Equal("您的积分（当前积分：200）不足！", c.Post(save, Order("路1号", ok + ":100:3")));
            Assert.Equal(off + "　已下架！", c.Post(save, Order("路1号", off + ":10:1")));
            // The gift has a stock of 1 and two are asked for. The reply is only prefix-checked.
            Assert.StartsWith(ok + "　的库存不足（当前剩余库存：1", c.Post(save, Order("路1号", ok + ":100:2")));
            Assert.Equal("01|[详细地址]该项不能为空!", c.Post(save, Order("", ok + ":100:1")));
            // None of the four refused orders took any points.
            Assert.Equal(200, Points(member));
        }

        // 登录规则：未登记的手机号；平台关闭时拒绝登录；未登录访问转到各自的登录页
        [Fact]
        public void Login_UnknownMobile_CentreClosed_PagesNeedSignIn()
        {
            var c = new SiteClient();
            string page = c.PostBack(Desk + "login.aspx", c.Get(Desk + "login.aspx"), new Dictionary<string, string> { { "txtMobileNo", "10000000000" }, { "txtPassword", "000000" }, { "btnSubmit", "登录" } });
            Assert.Contains("会员信息不存在，请检查输入的手机号是否有误！", page);
            // The centre is switched off only inside try, and finally switches it back on, so
            // later tests are not left facing a closed centre.
            Sql("UPDATE va_System_Params SET ConfigValue='0' WHERE ConfigKey='MYCENTER_ENABLED'");
            try { Assert.StartsWith("会员自助平台已关闭！", c.Get(Desk + "login.aspx")); }
            finally { Sql("UPDATE va_System_Params SET ConfigValue='1' WHERE ConfigKey='MYCENTER_ENABLED'"); }
            // Without a session, a desktop page redirects to the desktop login and a mobile page
            // to the mobile login.
            c.Get(Desk + "memberinfo/member_accountbook_list.aspx");
            Assert.Equal(Desk + "login.aspx", c.Location);
            c.Get(Mobile + "giftshop/settle.aspx?act=save");
            Assert.Equal(Mobile + "login.aspx", c.Location);
        }
    }
}
