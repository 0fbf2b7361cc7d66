/*
 * Runs member-management jobs against a running site through one signed-in SiteClient per test,
 * and checks only the text each page sends back. Requests go four ways: plain GETs; PageTo, which
 * fetches a page and then posts its paging callback; Act, which posts a form straight to a page's
 * act handler; and Upload. Several tests change the same two seeded members (freezing, level,
 * password). So each test either puts back what it changes or first sets the state it needs, and
 * any assertion on a seeded value assumes earlier tests left it as they found it.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.BizComponents.Member.Tests
{
    /// <summary>
    /// 007 会员管理页面（/bizcomponents/member/），在运行中的站点上，以 admin 登录；会员 0070000001（张三，推荐了）0070000002（李四，
    /// 累计消费150，可升为银卡会员）由 db/z007_member.sql 建立。一个类：各测试改同两个会员，依次运行。
    /// </summary>
    [Trait("site", "1")]
    public class MemberJobsTests
    {
        /// <summary>
        /// Every page path below is built on this prefix.
        /// </summary>
        private const string B = "/bizcomponents/member/";
        private readonly SiteClient site = new SiteClient();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own client and signs in
        /// before its first request; a failed sign-in fails the test right here.
        /// </summary>
        public MemberJobsTests()
        {
            Assert.True(site.SignIn());
        }

        // 列表页的 AJAX 分页回调（doCallBack('PageTo|$|页码')），返回列表区域的 HTML
        private string PageTo(string path, int page)
        {
            // The page is fetched first and its fresh HTML is handed to PostBack with the callback
            // fields; page 2, for example, sends "PageTo|$|2".
            string html = site.Get(path);
            return site.PostBack(path, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo|$|" + page } });
        }

        private string Act(string page, string act, Dictionary<string, string> form)
        {
            // For example, Act("member_freeze.aspx", "save", form) posts to
            // /bizcomponents/member/member_freeze.aspx?act=save and returns the response body as
            // text.
            return site.Post(B + page + "?act=" + act, form);
        }

        private static string[] MemberIDs(string html)
        {
            var ids = new List<string>();
            // Matches only ten-digit IDs from 0070000000 to 0070000099 that sit alone in a table
            // cell, and keeps them in page order; any other member ID is ignored.
            foreach (Match m in Regex.Matches(html, "<td>(00700000\\d\\d)</td>")) ids.Add(m.Groups[1].Value);
            return ids.ToArray();
        }

        [Fact]
        public void MemberList_SearchesAndPagesThrough()
        {
            // searchfield=3 searches by name. The card-number search that follows uses pagesize=1,
            // so pages 1 and 2 each hold one row, and two different IDs show that at least two
            // members match and that paging moves forward.
            Assert.Equal(new[] { "0070000001" }, MemberIDs(PageTo(B + "member_editlist.aspx?issearch=1&searchfield=3&keywords=" + System.Uri.EscapeDataString("张三"), 1)));
            string page1 = PageTo(B + "member_editlist.aspx?issearch=1&searchfield=1&keywords=C00700&pagesize=1", 1), page2 = PageTo(B + "member_editlist.aspx?issearch=1&searchfield=1&keywords=C00700&pagesize=1", 2);
            Assert.Single(MemberIDs(page1));
            Assert.Single(MemberIDs(page2));
            Assert.NotEqual(MemberIDs(page1)[0], MemberIDs(page2)[0]);
            Assert.Contains("李四", site.Get(B + "memberinfo/member_basicinfo.aspx?memberid=0070000002"));
        }

        [Fact]
        public void Register_TakesThePasswordFromTheQuery_RefusesAnEmptyName()
        {
            // "HHmmssfff" gives nine digits, for example 143025123; keeping eight (14302512) after
            // "139" gives an eleven-digit mobile number that differs from run to run.
            string no = System.DateTime.Now.ToString("HHmmssfff").Substring(0, 8);
            // Only the name changes between the two posts. The form has no password field, because
            // the password travels in the pwd query parameter.
            Dictionary<string, string> Form(string name) => new Dictionary<string, string> {
                { "txtName", name }, { "ddlSex", "女" }, { "txtBirthDate", "1990-05-06" }, { "txtMobileNo", "139" + no }, { "txtWeixinNo", "" }, { "txtEmail", "" },
                { "txtLevel_hiddenValue", "01" }, { "txtCardNo", "" }, { "txtIntroducerName", "" }, { "hfIntroducerID", "" }, { "txtSalesmanName", "" }, { "hfSalesmanCode", "" },
                { "txtIDCardNo", "" }, { "txtPhoto", "" }, { "province1", "440000|广东省" }, { "city1", "440100|广州市" }, { "zone1", "" }, { "txtAddress", "" }, { "txtRemark", "" } };
            // The empty name must be refused with error code 01 before any member is created; the
            // valid post is then looked up by its mobile number to prove it was stored.
            Assert.Equal("01|[姓名]该项不能为空!", site.Post(B + "member_register.aspx?pwd=abc123&act=add", Form("")));
            Assert.StartsWith("ok", site.Post(B + "member_register.aspx?pwd=abc123&act=add", Form("吴九")));
            string info = site.Get(B + "datasrc/get_memberinfo.aspx?key=139" + no + "&keytype=mobileno");
            Assert.Contains("\"membername\":\"吴九\"", info);
        }

        [Fact]
        public void MemberList_ExportsTheListedMembers()
        {
            string path = B + "member_editlist.aspx?issearch=1&searchfield=3&keywords=" + System.Uri.EscapeDataString("张三");
            // Export is an ordinary postback whose event target is the export link button on the
            // filtered list, so only the members listed by the search should appear in the file.
            string xls = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "lbnExportToExcel" }, { "__EVENTARGUMENT", "" } });
            Assert.Contains("0070000001", xls);
            Assert.DoesNotContain("0070000002", xls);
            // the shop's member has a password (db/PRINENOR.Modules.Shop.Core.sql): the 会员密码 column stays, without the stored hash
            path = B + "member_editlist.aspx?issearch=1&searchfield=3&keywords=" + System.Uri.EscapeDataString("商城会员");
            xls = site.PostBack(path, site.Get(path), new Dictionary<string, string> { { "__EVENTTARGET", "lbnExportToExcel" }, { "__EVENTARGUMENT", "" } });
            Assert.Contains("会员密码", xls);
            // The export is upper-cased so the hash is found in either letter case.
            Assert.DoesNotContain("E10ADC3949BA59ABBE56E057F20F883E", xls.ToUpperInvariant());
        }

        [Fact]
        public void UploadPhoto_SavesAPictureAndRefusesOtherFiles()
        {
            string path = B + "member_uploadphoto.aspx?memberid=0070000002";
            // A real 200x200 PNG comes back as a 14-digit stamp, an underscore, 32 lowercase hex
            // digits and .png. The wrong extension, a .png name over non-image bytes, and a 50x50
            // image are each refused.
            Assert.Matches("onUploaded\\('\\d{14}_[0-9a-f]{32}\\.png'\\)", site.Upload(path, "Button1", "upFileObj", "photo.png", Png(200, 200)));
            Assert.Contains("文件格式错误!", site.Upload(path, "Button1", "upFileObj", "photo.txt", System.Text.Encoding.ASCII.GetBytes("not a picture")));
            Assert.Contains("文件格式错误!", site.Upload(path, "Button1", "upFileObj", "photo.png", System.Text.Encoding.ASCII.GetBytes("not a picture")));
            Assert.Contains("图片尺寸不在要求的范围内", site.Upload(path, "Button1", "upFileObj", "small.png", Png(50, 50)));
        }

        private static byte[] Png(int width, int height)
        {
            // Draws a blank bitmap of the given size and returns its PNG bytes; both the bitmap
            // and the stream are disposed when the block ends.
            using (var bmp = new System.Drawing.Bitmap(width, height))
            using (var ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        [Fact]
        public void Import_ChecksTheWorkbookThenImportsIt()
        {
            // All nine time digits go into the card number, and the mobile number uses the first
            // eight, as in the registration test.
            string no = System.DateTime.Now.ToString("HHmmssfff");
            // The error names row 2 because row 1 of the workbook holds the column names.
            Assert.Contains("校验未通过：第 2 行：会员姓名不能为空！", site.Upload(B + "member_import.aspx", "btnCheckData", "fuFile", "members.xlsx", Workbook("", "C" + no, "137" + no.Substring(0, 8))));
            string checkedPage = site.Upload(B + "member_import.aspx", "btnCheckData", "fuFile", "members.xlsx", Workbook("孙八", "C" + no, "137" + no.Substring(0, 8)));
            Assert.Contains("数据校验通过！", checkedPage);
            // Submitting posts back on the page returned by the successful check rather than on a
            // fresh GET, so the import works on the rows that were just checked.
            string done = site.PostBack(B + "member_import.aspx", checkedPage, new Dictionary<string, string> { { "btnSubmit", "导入" } });
            Assert.Contains("全部导入成功", done);
            Assert.Contains("\"membername\":\"孙八\"", site.Get(B + "datasrc/get_memberinfo.aspx?key=C" + no + "&keytype=cardno"));
        }

        // 一个工作表的 .xlsx：导入页读的列名一行，一个会员一行
        private static byte[] Workbook(string name, string cardNo, string mobileNo)
        {
            // The 22 header names and the 22 values line up by position; "1" fills the first
            // column and the card and mobile numbers go in the 10th and 11th.
            return SiteClient.Xlsx(new[] { "办理类型", "会员姓名", "性别", "出生日期", "身份证号", "联系地址-省", "联系地址-市", "联系地址-区/县", "联系地址-街道/乡镇村门牌号", "会员卡号", "手机号", "会员密码", "微信", "Email", "账户余额", "会员级别", "账户积分", "办卡日期", "推荐人卡号", "客户经理", "会员状态", "备注" },
                new[] { "1", name, "男", "1988-03-03", "", "", "", "", "", cardNo, mobileNo, "123456", "", "", "0", "普通会员", "0", "2026-01-01", "", "", "正常", "" });
        }

        [Fact]
        public void Upgrade_RaisesTheLevelByTheRulesAndIsLogged()
        {
            // 先把李四调回普通会员（调级页），再按升级规则升级
            string info = site.Get(B + "datasrc/get_memberinfo.aspx?key=C0070002&keytype=cardno");
            // The current level code is read out of the JSON text with a regex.
            string level = Regex.Match(info, "\"levelcode\":\"(\\d+)\"").Groups[1].Value;
            // The level is reset only when it is not already 01, because the level-change page
            // refuses a move to the same level, as the last assertion here shows.
            if (level != "01")
                Assert.StartsWith("ok|", Act("changeLevel.aspx", "save", new Dictionary<string, string> { { "hfMemberID", "0070000002" }, { "hfLevelCode", level }, { "ddlMemberLevel", "01" } }));
            // The dry run must name the target level, code 02 and its title, before the real
            // upgrade is posted.
            Assert.Equal("S:02|银卡会员", Act("member_upgrade.aspx", "upgradetest", new Dictionary<string, string> { { "hfMemberID", "0070000002" } }));
            Assert.StartsWith("ok|", Act("member_upgrade.aspx", "upgrade", new Dictionary<string, string> { { "hfMemberID", "0070000002" } }));
            Assert.Contains("\"levelcode\":\"02\"", site.Get(B + "datasrc/get_memberinfo.aspx?key=C0070002&keytype=cardno"));
            // The log row must show the member's old level and new level names side by side.
            Assert.Matches("<td>0070000002</td><td>李四</td><td>普通会员</td><td>银卡会员</td>", PageTo(B + "member_upgradelog_list.aspx?issearch=1&searchfield=1&keywords=0070000002", 1));
            // 会员管理日志也记下这次升级（操作人类型为店铺操作员）
            Assert.Contains("<td>店铺操作员</td><td>系统管理员</td><td>总店</td><td>会员升级：普通会员 -> 银卡会员</td>", PageTo(B + "member_managelog_editlist.aspx?issearch=1&searchfield=1&keywords=0070000002", 1));
            // 张三没有消费，不够升级条件；调级到同一级别被拒
            Assert.Equal("暂不具备升级到更高级别的条件！", Act("member_upgrade.aspx", "upgrade", new Dictionary<string, string> { { "hfMemberID", "0070000001" } }));
            Assert.Equal("01|新级别与老级别不能相同!", Act("changeLevel.aspx", "save", new Dictionary<string, string> { { "hfMemberID", "0070000001" }, { "hfLevelCode", "01" }, { "ddlMemberLevel", "01" } }));
        }

        [Fact]
        public void FreezeAndUnfreeze_EachOnlyOnceInARow()
        {
            // The steps run in order, and the member is unfrozen again by the end. Status 2 is
            // read back through the mobile-number lookup, a second freeze and a second unfreeze
            // are each refused, and an empty ID fails the required-field check.
            var member = new Dictionary<string, string> { { "hfMemberID", "0070000001" } };
            Assert.StartsWith("ok|", Act("member_freeze.aspx", "save", member));
            Assert.Contains("\"status\":\"2\"", site.Get(B + "datasrc/get_memberinfo.aspx?key=13800070001&keytype=mobileno"));
            Assert.Equal("该会员已经挂失，不能重复挂失！", Act("member_freeze.aspx", "save", member));
            Assert.StartsWith("ok|", Act("member_unfreeze.aspx", "save", member));
            Assert.Equal("该会员没有挂失，不需要取消挂失！", Act("member_unfreeze.aspx", "save", member));
            Assert.Equal("01|[会员ID]该项不能为空!", Act("member_freeze.aspx", "save", new Dictionary<string, string> { { "hfMemberID", "" } }));
        }

        [Fact]
        public void ResetPassword_ChecksLengthAndConfirmation()
        {
            Dictionary<string, string> Form(string pwd, string confirm) =>
                new Dictionary<string, string> { { "hfMemberID", "0070000002" }, { "txtNewPassword", pwd }, { "txtNewPasswordConfirm", confirm } };
            // A valid reset comes first; then an empty password, five characters (one below the
            // minimum of six) and a mismatched confirmation must each be refused with code 01.
            Assert.StartsWith("ok|", Act("member_reset_password.aspx", "save", Form("654321", "654321")));
            Assert.Equal("01|新密码不能为空!", Act("member_reset_password.aspx", "save", Form("", "")));
            Assert.Equal("01|新密码长度不能少于6位！", Act("member_reset_password.aspx", "save", Form("12345", "12345")));
            Assert.Equal("01|两次输入的密码不一致！", Act("member_reset_password.aspx", "save", Form("654321", "654320")));
        }

        [Fact]
        public void RelationshipTree_ShowsTheIntroducedMembers()
        {
            // The tree for 0070000001 must show that member and a detail link for 0070000002; the
            // tree for 0070000002 must have no detail links at all.
            string tree = site.Get(B + "member_relationship_tree.aspx?memberid=0070000001");
            Assert.Contains("<span>0070000001,张三,13800070001</span>", tree);
            Assert.Contains("viewMemberDetail('0070000002','李四')", tree);
            Assert.DoesNotContain("viewMemberDetail('", site.Get(B + "member_relationship_tree.aspx?memberid=0070000002"));
        }

        [Fact]
        public void MemberInfoPages_ListTheMembersRecords()
        {
            // 李四的记录由 db/z007_member.sql 建立：两笔账户流水、两笔积分流水、两笔消费（洗车、打蜡）、一张商城订单
            var expected = new Dictionary<string, string[]> {
                { "member_accountbook_list", new[] { "会员充值", "会员消费" } },
                { "member_pointbook_list", new[] { "消费送积分", "积分兑换" } },
                { "member_consume_list", new[] { "XF0070000001", "洗车", "XF0070000002", "打蜡" } },
                { "member_consume_item_list", new[] { "洗车", "打蜡" } },
                { "member_order_list", new[] { "DD0070000001", "车载香薰" } } };
            foreach (var page in expected)
            {
                // For each memberinfo list page, every expected text must appear for 0070000002,
                // and the same page for 0070000001 must show no consumption number starting with
                // XF007.
                string list = PageTo(B + "memberinfo/" + page.Key + ".aspx?memberid=0070000002", 1);
                foreach (string text in page.Value) Assert.Contains(text, list);
                Assert.DoesNotContain("XF007", PageTo(B + "memberinfo/" + page.Key + ".aspx?memberid=0070000001", 1));
            }
            // With no memberid in the query the page answers with the invalid-parameter message
            // alone.
            Assert.Equal("参数[memberid]的值无效！", site.Get(B + "memberinfo/member_order_list.aspx"));
        }

        [Fact]
        public void DataSources_FindMembersByCardMobileOrPart()
        {
            // An exact mobile number finds one member, and the card prefix C007 matches several,
            // giving MANYROWS. An unknown key gives an empty body and an unsupported keytype gives
            // "error". The last line searches the member list by part of a name.
            Assert.Contains("\"memberID\":\"0070000001\"", site.Get(B + "datasrc/get_memberinfo.aspx?key=13800070001&keytype=mobileno"));
            Assert.Equal("MANYROWS", site.Get(B + "datasrc/get_memberinfo.aspx?key=C007&keytype=cardno"));
            Assert.Equal("", site.Get(B + "datasrc/get_memberinfo.aspx?key=nobody&keytype=cardno"));
            Assert.Equal("error", site.Get(B + "datasrc/get_memberinfo.aspx?key=x&keytype=email"));
            Assert.Equal(new[] { "0070000002" }, MemberIDs(PageTo(B + "datasrc/get_memberlist.aspx?keywords=" + System.Uri.EscapeDataString("李") + "&searchfield=3&seachtype=1&status=", 1)));
        }
    }
}
