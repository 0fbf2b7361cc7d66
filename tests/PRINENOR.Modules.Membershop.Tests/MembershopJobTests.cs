/*
 * Runs the membershop jobs as an operator does them, over HTTP against the running site, signing
 * in again for each fact. Results are checked both in the page replies and directly in the
 * database through Scalar. Save posts an AJAX form to a page's ?act= handler, while Callback loads
 * a list page and replays its client callback to get the rows or the outcome of a delete or undo.
 * Setup that no page is used for goes straight through the member core and the online-payment
 * business classes. Names, codes and mobile numbers end in tick-based digits, and AddMember,
 * ChargedMember and CashPayType give many facts their member, funded wallet and cash pay type "3".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's jobs over HTTP, as the operator does them: the AJAX saves (?act=...), the list pages' callbacks
    /// (PageTo / Del) and the page loads, against the running site (PRINENOR_SITE_URL) and its database.
    /// </summary>
    public class MembershopJobTests
    {
        /// <summary>
        /// The path prefix shared by the module's pages. The member admin pages under
        /// /bizcomponents are addressed without it.
        /// </summary>
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();

        public MembershopJobTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// Appends the last eight tick digits, zero-padded, to prefix. For example, Unique("138")
        /// gives an 11-character mobile such as 13800012345.
        /// </summary>
        private static string Unique(string prefix)
        {
            return prefix + (DateTime.Now.Ticks % 100000000).ToString("D8");
        }

        /// <summary>
        /// Returns the first column of the first row of sql, run with the member core's connection
        /// string through the DBConfig alias.
        /// </summary>
        private static object Scalar(string sql)
        {
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql);
        }

        /// <summary>A list page's callback (doCallBack("act|ids$id|page")), its reply after the "n|" envelope.</summary>
        private string Callback(string page, string arg)
        {
            // The page is loaded first and its HTML is handed to PostBack, which posts the
            // callback with __CALLBACKID "__Page" and the given argument.
            string html = site.Get(page);
            string reply = site.PostBack(page, html, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", arg } });
            // Drops everything up to and including the first '|'. For example, "0|<table>..."
            // gives "<table>...". A reply with no '|' comes back whole, because IndexOf returns
            // -1.
            return reply.Substring(reply.IndexOf('|') + 1);
        }

        /// <summary>
        /// Posts form to page?act=act under the module prefix and trims the reply.
        /// </summary>
        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        [Fact]
        public void BasicData_Units_AddTwoListEditDelete_EmptyAndTakenNamesRefused()
        {
            // One suffix is shared by both unit names, so the keyword search below finds exactly
            // this fact's units.
            string u = Unique("");
            string a = "瓶" + u, b = "盒" + u;
            Assert.Equal("ok", Save("/basic/unit-edit.aspx", "add", new Dictionary<string, string> { { "txtUnitName", a }, { "txtInputCode", "p" } }));
            Assert.Equal("ok", Save("/basic/unit-edit.aspx", "add", new Dictionary<string, string> { { "txtUnitName", b }, { "txtInputCode", "h" } }));
            // An empty unit name is refused. Re-adding unit a is then refused as already existing.
            Assert.Contains("不能为空", Save("/basic/unit-edit.aspx", "add", new Dictionary<string, string> { { "txtUnitName", "" }, { "txtInputCode", "x" } }));
            Assert.Contains("已经存在", Save("/basic/unit-edit.aspx", "add", new Dictionary<string, string> { { "txtUnitName", a }, { "txtInputCode", "p" } }));

            string list = Callback(M + "/basic/unit-list.aspx?keywords=" + u, "PageTo|$|1");
            Assert.Contains(a, list);
            Assert.Contains(b, list);

            // The RID of unit b is read from the table, because the update and the delete are
            // keyed by it.
            int rid = Convert.ToInt32(Scalar("SELECT RID FROM va_Units WHERE Unit_Name='" + b + "'"));
            string c = "箱" + u;
            // hfKey selects the row to update, and unit b is renamed to c.
            Assert.Equal("ok", Save("/basic/unit-edit.aspx", "update", new Dictionary<string, string> { { "hfKey", rid.ToString() }, { "txtUnitName", c }, { "txtInputCode", "x" } }));
            // The edit page opened with that rid now shows the new name.
            Assert.Contains(c, site.Get(M + "/basic/unit-edit.aspx?rid=" + rid));

            // The callback argument has the form "act|ids$id|page". Here the same RID is both the
            // selection and the row, on page 1.
            Assert.Contains("删除成功", Callback(M + "/basic/unit-list.aspx", "Del|" + rid + "$" + rid + "|1"));
            // The reply alone is not trusted, so the row count is checked as well.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM va_Units WHERE RID=" + rid)));
        }

        [Fact]
        public void BasicData_EmployeesLevelsCategories_AddTwoAndList_EmptyNamesRefused()
        {
            string u = Unique("");
            foreach (string n in new[] { "王五" + u, "赵六" + u })
            {
                // Both employees go to shop "001" with type "02" and share the mobile "139"+u.
                Assert.Equal("ok", Save("/basic/employee_edit.aspx", "add", new Dictionary<string, string>
                    { { "txtEmployeeName", n }, { "txtInputCode", "ww" }, { "txtMobileNo", "139" + u }, { "ddlDuty", "" }, { "ddlEmployeeType", "02" }, { "ddlShops", "001" } }));
            }
            Assert.Contains("姓名不能为空", Save("/basic/employee_edit.aspx", "add", new Dictionary<string, string>
                { { "txtEmployeeName", "" }, { "txtInputCode", "" }, { "txtMobileNo", "" }, { "ddlDuty", "" }, { "ddlEmployeeType", "02" }, { "ddlShops", "001" } }));
            Assert.Contains("赵六" + u, Callback(M + "/basic/employee_editlist.aspx?keywords=" + u, "PageTo|$|1"));

            // Ticks modulo 900 plus 100 gives a level code from 100 to 999. The second level
            // appends "1", for example 4571, so the two codes never clash.
            string code = (DateTime.Now.Ticks % 900 + 100).ToString();
            Assert.Equal("ok", Save("/basic/memberlevel_edit.aspx", "add", new Dictionary<string, string> { { "txtLevelCode", code }, { "txtLevelName", "银卡" + code }, { "txtLevelValue", "90" }, { "ckbIsDefault", "" } }));
            Assert.Equal("ok", Save("/basic/memberlevel_edit.aspx", "add", new Dictionary<string, string> { { "txtLevelCode", code + "1" }, { "txtLevelName", "金卡" + code }, { "txtLevelValue", "80" }, { "ckbIsDefault", "" } }));
            // A level with an empty code and an empty name is refused.
            Assert.Contains("不能为空", Save("/basic/memberlevel_edit.aspx", "add", new Dictionary<string, string> { { "txtLevelCode", "" }, { "txtLevelName", "" }, { "txtLevelValue", "" } }));
            string levels = Callback(M + "/basic/memberlevel_editlist.aspx", "PageTo|$|1");
            Assert.Contains("银卡" + code, levels);
            Assert.Contains("金卡" + code, levels);

            // An empty category code is accepted, while an empty category name is refused on the
            // next line.
            Assert.Equal("ok", Save("/basic/chargeitem_category_edit.aspx", "add", new Dictionary<string, string> { { "txtCategoryCode", "" }, { "txtCategoryName", "洗护" + u }, { "ddlItemType", "1" } }));
            Assert.Contains("不能为空", Save("/basic/chargeitem_category_edit.aspx", "add", new Dictionary<string, string> { { "txtCategoryCode", "" }, { "txtCategoryName", "" }, { "ddlItemType", "1" } }));
            Assert.Contains("洗护" + u, Callback(M + "/basic/chargeitem_category_editlist.aspx", "PageTo|$|1"));
        }

        [Fact]
        public void BasicData_TheShopIsEdited_ASecondShopIsBeyondTheEdition_SettingsSaved()
        {
            // Builds the shop form for key and name. The other fields are fixed, so the stored
            // address can be checked below.
            Func<string, string, Dictionary<string, string>> shop = (key, name) => new Dictionary<string, string>
            {
                { "hfKey", key }, { "txtShopName", name }, { "txtShopAddress", "中山路1号" }, { "txtShopPhone", "010-2" }, { "txtBusinessHours", "9-21" },
                { "txtShopPhoto", "" }, { "province1", "" }, { "city1", "" }, { "zone1", "" }
            };
            Assert.Equal("ok", Save("/basic/shop_edit.aspx", "update", shop("001", "总店")));
            // The same shop with an empty name is refused.
            Assert.Contains("不能为空", Save("/basic/shop_edit.aspx", "update", shop("001", "")));
            // Adding a second shop is refused with the edition's limit of one shop.
            Assert.Contains("最多只能添加 1 个门店", Save("/basic/shop_edit.aspx", "add", shop("", "东门店")));
            // The refused posts did not overwrite the address saved by the first update.
            Assert.Equal("中山路1号", Scalar("SELECT Shop_Address FROM va_Shops WHERE Shop_Code='001'"));

            string guide = Unique("提现说明");
            Assert.Equal("ok", Save("/basic/member_config.aspx", "save", new Dictionary<string, string>
            {
                { "ddlMemberRegEnabled", "1" }, { "ddlMyCenterEnabled", "1" }, { "ddlMemberCanEditPersonalInfo", "1" }, { "ddlMemberWithdrawEnabled", "1" },
                { "txtMemberAgreementName", "会员协议" }, { "txtAgreementContent", "内容" }, { "txtWithdrawGuide", guide },
                { "txtCustomBanner", "" }, { "txtCustomBannerLink", "" }, { "txtCustomBannerMobile", "" }, { "txtCustomBannerMobileLink", "" }
            }));
            // The withdrawal guide is stored in va_System_Params2 under its config key, with the
            // unique text posted.
            Assert.Equal(guide, Scalar("SELECT ConfigValue FROM va_System_Params2 WHERE ConfigKey='MEMBER_WITHDRAW_GUIDE'"));
        }

        [Fact]
        public void BasicData_AreasRefreshed_TheScriptListsTheProvincesCitiesAndDistrictsOfVaAreas()
        {
            // After the areas are refreshed, the generated citys.js lists entries as "code|name".
            // Cities and districts are paired with their parent's code.
            Assert.Equal("ok", Save("/basic/areas_refresh.aspx", "refreshAreas", new Dictionary<string, string>()));
            string js = site.Get("/scripts/utils/citys.js");
            Assert.Matches(@"provinceArray\[\d+\] = ""320000\|江苏省"";", js);
            Assert.Contains("[\"320000\",\"320100|南京市\"]", js);
            Assert.Contains("[\"320100\",\"320102|玄武区\"]", js);
        }

        [Fact]
        public void MemberServices_CardsAddedForAMemberAndListed_NoItemNameRefused()
        {
            string mobile = Unique("135");
            string id = AddMember(mobile);
            string page = M + "/memberservice/servicecard_add.aspx";
            // Posts the card form to ?act=add through PostBack, with the page loaded first, and
            // trims the reply. Only the item name changes between calls.
            Func<string, string> add = item => site.PostBack(page + "?act=add", site.Get(page), new Dictionary<string, string>
            {
                { "hfMemberID", id }, { "hfMemberName", "李四" }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "hfConsumeID", "" },
                { "hfItemCategory", "0001" }, { "hfItemType", "1" }, { "rblRenewIntention", "3" }, { "txtBizNo", "" }, { "txtItemCharges", "199" },
                { "txtItemName", item }, { "txtItemName_hiddenValue", "S01" }, { "txtBeginDate", "2026-12-01" }, { "txtEndDate", "2027-11-30" }
            }).Trim();
            Assert.StartsWith("ok", add("年卡护理"));
            Assert.StartsWith("ok", add("季卡护理"));
            // The third card has no item name and is refused.
            Assert.Contains("名称不能为空", add(""));
            // The refused card left no row, so only two cards exist for the member.
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM va_Member_ProductService WHERE MemberID='" + id + "'")));
            Assert.Contains("季卡护理", Callback(M + "/memberservice/servicecard_editlist.aspx?keywords=" + mobile, "PageTo|$|1"));
        }

        [Fact]
        public void BasicData_PayTypes_AddTwo_EmptyCodeRefused()
        {
            // Ticks modulo 90000 plus 10000 gives a five-digit code. The second pay type appends
            // "1" and gets a six-digit code.
            string code = (DateTime.Now.Ticks % 90000 + 10000).ToString();
            Assert.Equal("ok", Save("/basic/payment_edit.aspx", "add", new Dictionary<string, string> { { "txtPayTypeCode", code }, { "txtPayTypeName", "储值卡" + code }, { "ddlPaymentInterfaces", "" } }));
            Assert.Equal("ok", Save("/basic/payment_edit.aspx", "add", new Dictionary<string, string> { { "txtPayTypeCode", code + "1" }, { "txtPayTypeName", "礼券" + code }, { "ddlPaymentInterfaces", "" } }));
            Assert.Contains("编码不能为空", Save("/basic/payment_edit.aspx", "add", new Dictionary<string, string> { { "txtPayTypeCode", "" }, { "txtPayTypeName", "x" }, { "ddlPaymentInterfaces", "" } }));
            Assert.Equal("礼券" + code, Scalar("SELECT PayType_Name FROM va_Payments WHERE PayType_Code='" + code + "1'"));
            // searchfield=1 with the escaped name of the second pay type finds that one and not
            // the first, so the search is by name and not by the shared code digits.
            string found = Callback(M + "/basic/payment_editlist.aspx?searchfield=1&keywords=" + Uri.EscapeDataString("礼券" + code), "PageTo|$|1");
            Assert.Contains("礼券" + code, found);
            Assert.DoesNotContain("储值卡" + code, found);
        }

        [Fact]
        public void BasicData_ExpressCompanies_AddTwoAfterTheSeededOnes_EmptyNameRefused()
        {
            string u = Unique("");
            // An empty hfKey makes each post add a new company.
            Func<string, Dictionary<string, string>> company = name => new Dictionary<string, string> { { "hfKey", "" }, { "txtName", name }, { "txtInputCode", "kd" } };
            Assert.Equal("ok", Save("/basic/expresscompany_edit.aspx", "add", company("中通" + u)));
            Assert.Equal("ok", Save("/basic/expresscompany_edit.aspx", "add", company("韵达" + u)));
            Assert.Contains("不能为空", Save("/basic/expresscompany_edit.aspx", "add", company("")));
            Assert.Contains("韵达" + u, Callback(M + "/basic/expresscompany_editlist.aspx", "PageTo|$|1"));
        }

        [Fact]
        public void Charge_ChargesTheWalletAndWithdraws_ZeroAmountAndOverdrawRefused()
        {
            string pay = CashPayType();
            string mobile = Unique("138");
            string id = AddMember(mobile);
            Func<string, string, Dictionary<string, string>> charge = (amount, donate) => new Dictionary<string, string>
            {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "txtPayAmount", amount }, { "txtDonateAmount", donate }, { "ddlPayTypes", pay }, { "txtRemark", "" }, { "hfPayonlineOrderNo", "" }
            };
            // Pays 100 with 10 donated. The zero charge that follows is refused, so the balance
            // below is 100 + 10 = 110.
            Assert.StartsWith("ok", Save("/charge/member_charge.aspx", "add", charge("100", "10")));
            Assert.Contains("必须为大于0", Save("/charge/member_charge.aspx", "add", charge("0", "0")));
            Assert.Equal(110m, Convert.ToDecimal(Scalar("SELECT Account_Balance FROM va_Member_BasicInfo WHERE MemberID='" + id + "'")));
            // The member's only charge row. Its number must appear on both the charge list and the
            // member's own charge list.
            string chargeNo = Convert.ToString(Scalar("SELECT BizNo FROM va_Member_WalletCharges WHERE MemberID='" + id + "'"));
            Assert.Contains(chargeNo, Callback(M + "/charge/walletcharge_editlist.aspx", "PageTo|$|1"));
            Assert.Contains(chargeNo, Callback(M + "/member/memberinfo/member_walletcharge_list.aspx?memberid=" + id, "PageTo|$|1"));

            Func<string, Dictionary<string, string>> withdraw = amount => new Dictionary<string, string>
            {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfMobileNo", mobile }, { "txtWithdrawAmount", amount }, { "ddlPayTypes", pay },
                { "rblAccountType", "9" }, { "txtAccountNo", "" }, { "txtAccountName", "" }, { "txtBankName", "" }, { "txtRemark", "" }
            };
            // Withdrawing 30 from 110 leaves 80. Asking for 500 is refused as more than the
            // balance and takes nothing.
            Assert.StartsWith("ok", Save("/charge/wallet_withdraw.aspx", "add", withdraw("30")));
            Assert.Contains("不能多于会员账户余额", Save("/charge/wallet_withdraw.aspx", "add", withdraw("500")));
            Assert.Equal(80m, Convert.ToDecimal(Scalar("SELECT Account_Balance FROM va_Member_BasicInfo WHERE MemberID='" + id + "'")));
            // Only the accepted withdrawal is recorded, so the sum is 30.
            Assert.Equal(30m, Convert.ToDecimal(Scalar("SELECT SUM(Withdraw_Amount) FROM va_Member_WalletWithdraw WHERE MemberID='" + id + "'")));
            string withdrawNo = Convert.ToString(Scalar("SELECT BizNo FROM va_Member_WalletWithdraw WHERE MemberID='" + id + "'"));
            Assert.Contains(withdrawNo, Callback(M + "/member/memberinfo/member_walletwithdraw_list.aspx?memberid=" + id, "PageTo|$|1"));
            // the charge can't be undone once the wallet holds less than it brought in
            Assert.Contains("会员账户余额不足", Save("/charge/wallet_charge_cx.aspx", "transCX", new Dictionary<string, string> { { "transID", Convert.ToString(Scalar("SELECT RID FROM va_Member_WalletCharges WHERE BizNo='" + chargeNo + "'")) },
                { "cxReason", "充错了" }, { "operatorCode", "0000" }, { "operatorName", "系统管理员" }, { "actType", "1" } }));
        }

        [Fact]
        public void Logs_TheOperatorsSignInIsListed()
        {
            Assert.Contains("系统管理员", Callback(M + "/log/operator_loginlog_list.aspx", "PageTo|$|1"));
        }

        [Fact]
        public void Notices_TemplatesSavedAndShown()
        {
            // every template is saved at once, and ObneVel's notices share them: the form is posted with the others as
            // they stand, and put back afterwards
            const string page = "/basic/system_biztransaction_notify_template_edit.aspx";
            Dictionary<string, string> before = new Dictionary<string, string>();
            // Collects the current value of every txt_ field, HTML-decoded, so posting it back
            // saves the same text instead of its escaped form.
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(site.Get(M + page), "value=\"([^\"]*)\" name=\"(txt_[A-Z_]+)\""))
            {
                before[m.Groups[2].Value] = System.Net.WebUtility.HtmlDecode(m.Groups[1].Value);
            }
            string text = Unique("您已充值{0}元，");
            // A copy is taken, so before stays untouched for the restore at the end.
            Dictionary<string, string> form = new Dictionary<string, string>(before);
            form["txt_WALLETCHARGE_NOTIFICATION_MSG"] = text;
            form["txt_WALLETWITHDRAW_NOTIFICATION_MSG"] = "您已提现{0}元";
            Assert.StartsWith("ok", Save(page, "save", form));
            string shown = site.Get(M + page);
            Assert.Contains(text, shown);
            Assert.Contains("您已提现{0}元", shown);
            // Puts every template back as it stood. The reply is not checked.
            Save(page, "save", before);
        }

        [Fact]
        public void MyCenter_BannersUploadedForPcAndMobile_OtherFileTypesRefused()
        {
            // The multipart post is built by hand: the page's view state, the Button1 trigger and
            // one file. It is sent through an HttpClient that shares the site's cookies, so the
            // upload runs signed in.
            Func<string, string, string> upload = (type, fileName) =>
            {
                string path = M + "/mycenter/mobile_uploadbanner.aspx?type=" + type;
                string html = site.Get(path);
                var form = new System.Net.Http.MultipartFormDataContent();
                foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR" })
                    form.Add(new System.Net.Http.StringContent(System.Net.WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value)), name);
                form.Add(new System.Net.Http.StringContent(""), "Button1");
                // The same four-byte body is sent for every file name. Whether an upload is
                // accepted depends on the extension in fileName.
                form.Add(new System.Net.Http.ByteArrayContent(new byte[] { 0x89, 0x50, 0x4E, 0x47 }), "upFileObj", fileName);
                var http = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { CookieContainer = site.Cookies });
                return http.PostAsync(SiteClient.BaseUrl + path, form).Result.Content.ReadAsStringAsync().Result;
            };
            // An accepted upload calls onUploaded with the banner type and a 14-digit file name
            // that keeps the sent extension. A .txt name is refused.
            Assert.Matches("onUploaded\\(1,'\\d{14}\\.png'\\)", upload("1", "banner.png"));
            Assert.Matches("onUploaded\\(2,'\\d{14}\\.jpg'\\)", upload("2", "banner.jpg"));
            Assert.Contains("文件格式错误!", upload("2", "banner.txt"));
        }

        [Theory]
        [InlineData("/payment/payonline_editlist2.aspx")]
        public void PagesOpen(string page)
        {
            // The page's content is ignored. Only the status of the last request must be 200.
            site.Get(M + page);
            Assert.Equal(System.Net.HttpStatusCode.OK, site.Status);
        }

        [Fact]
        public void Members_RegisteredAtTheMemberAdmin_EditedAndListed_NamelessRefused()
        {
            string u = Unique("");
            // Registers through the member admin page with the password in the query string, and
            // trims the reply.
            Func<string, string, string> register = (name, mobile) => site.Post("/bizcomponents/member/member_register.aspx?act=add&pwd=123456", new Dictionary<string, string>
            {
                { "txtName", name }, { "ddlSex", "1" }, { "txtBirthDate", "1990-01-02" }, { "txtAddress", "" }, { "txtMobileNo", mobile }, { "txtWeixinNo", "" },
                { "txtEmail", "" }, { "txtLevel_hiddenValue", "01" }, { "txtCardNo", "K" + mobile }, { "txtIntroducerName", "" }, { "hfIntroducerID", "" },
                { "txtSalesmanName", "" }, { "hfSalesmanCode", "" }, { "txtIDCardNo", "" }, { "txtPhoto", "" }, { "txtRemark", "" }
            }).Trim();
            Assert.Equal("ok", register("周一" + u, "132" + u));
            Assert.Equal("ok", register("周二" + u, "131" + u));
            // A registration with no name is refused with the field named.
            Assert.Contains("[姓名]该项不能为空", register("", "130" + u));
            // The second member is found by mobile number, since the update is keyed by MemberID.
            string id = Convert.ToString(Scalar("SELECT MemberID FROM va_Member_BasicInfo WHERE MobileNo='131" + u + "'"));
            Assert.Equal("ok", site.Post("/bizcomponents/member/member_modify.aspx?act=update", new Dictionary<string, string>
            {
                { "hfKey", id }, { "txtName", "周三" + u }, { "ddlSex", "2" }, { "txtBirthDate", "" }, { "txtAddress", "长江路8号" }, { "txtMobileNo", "131" + u },
                { "txtWeixinNo", "" }, { "txtEmail", "" }, { "txtIDCardNo", "" }, { "txtPhoto", "" }, { "txtRemark", "" }
            }).Trim());
            // searchfield=3 with the suffix u matches both members. The list shows the first
            // member's name and the second member's new name.
            string list = Callback("/bizcomponents/member/member_editlist.aspx?issearch=1&searchfield=3&keywords=" + u, "PageTo|$|1");
            Assert.Contains("周一" + u, list);
            Assert.Contains("周三" + u, list);
        }

        [Fact]
        public void Payments_AMembersOnlineWalletChargeIsListed_ASecondPayOfTheOrderRefused()
        {
            string mobile = Unique("133");
            string id = AddMember(mobile);
            SystemConfig config;
            // Loads the site's saved configuration for the payment call below.
            SystemConfig.Load(out config);
            // The order number is "P" plus 16 hex digits from a new GUID.
            string orderNo = "P" + Guid.NewGuid().ToString("N").Substring(0, 16), error;
            // the order as the pay plugins create it, and their notify's call once the gateway reports it paid
            Assert.True(Payonline.CreateOrder(new PayonlineTempOrderInfo
            {
                Order_No = orderNo, Factory_Code = "zhifubao", Payment_Interface_ID = "zhifubao_PC", Seller_ID = "seller1", Biz_Type = "1", Biz_No = "",
                MemberID = id, Member_Name = "李四", MobileNo = mobile, Order_Charges = 20m, IsPayed = "0", Order_Create_Date = DateTime.Now,
                Last_Pay_Date = DateTime.Now, BizTransaction_Type = "1"
            }, out error), error);
            // Reports the order paid with 20.00. The first call books it, and the second call for
            // the same order is refused.
            Func<bool> pay = () => Payonline.OrderPay(orderNo, "zfb-" + orderNo, "zhifubao_PC", "30", "支付宝", "seller1", "20.00", new Dictionary<string, object>(), config, out error);
            Assert.True(pay(), error);
            Assert.False(pay());
            // Only one payment reached the wallet, so the balance is 20 and not 40.
            Assert.Equal(20m, Convert.ToDecimal(Scalar("SELECT Account_Balance FROM va_Member_BasicInfo WHERE MemberID='" + id + "'")));
            Assert.Contains(orderNo, Callback(M + "/payment/payonline_editlist1.aspx", "PageTo|$|1"));
        }

        [Fact]
        public void Consume_TheDaySettlementTakesTheOperatorsUnsettledRecords_IsListedAndUndoneOneAtATime()
        {
            string mobile = Unique("134");
            // A member whose wallet was charged 50 in cash.
            ChargedMember(mobile, "50");
            // Reads the settle flag of this member's only charge, found by its unique mobile
            // number.
            Func<string> flag = () => Convert.ToString(Scalar("SELECT Settle_Account_Flag FROM va_Member_WalletCharges WHERE MobileNo='" + mobile + "'"));
            // After the charge the flag is "1".
            Assert.Equal("1", flag());
            System.Threading.Thread.Sleep(1100);   // the settlement takes the charges up to its own time, to the second
            // The day settlement sets the flag to "2" and records the settlement's RID on the
            // charge.
            Assert.Equal("ok", Save("/consume/_dayaccount.aspx", "add", new Dictionary<string, string>()));
            Assert.Equal("2", flag());
            int rid = Convert.ToInt32(Scalar("SELECT Settle_Account_ID FROM va_Member_WalletCharges WHERE MobileNo='" + mobile + "'"));
            // The settlement takes every unsettled charge of the operator, so its top-up total is
            // at least this fact's 50.
            Assert.True(Convert.ToDecimal(Scalar("SELECT Czsk_Amount FROM va_Charge_DayAccount_Master WHERE RID=" + rid)) >= 50m);
            string page = M + "/consume/my_dayaccount_editlist.aspx";
            // The settlement is listed with an undo link for its RID.
            Assert.Contains("scx('" + rid + "')", Callback(page, "PageTo|$|1"));
            // Selecting two IDs is refused. Undoing the single RID succeeds and sets the charge's
            // flag back to "1".
            Assert.Contains("每次只能选中一项", Callback(page, "CX|" + rid + "," + rid + "$|1"));
            Assert.Contains("撤销成功", Callback(page, "CX|" + rid + "$|1"));
            Assert.Equal("1", flag());
        }

        [Fact]
        public void Refund_TheUndoPagesLinkOpensTheRefundPageOfEachCounterPayPlugin_WithTheAmountPaidOnline()
        {
            string mobile = Unique("132");
            string id = AddMember(mobile);
            // a bill of the counter taken with its pay type's online payment (as 034's and 032's order_pay record it); its undo page's
            // link (the interface's refund URL, the bill's key and business type, its Refund_Query) opens that plugin's refund page
            Action<string, string, string, string, Dictionary<string, string>> refund = (payType, bizType, page, undoPage, form) =>
            {
                string orderNo = Guid.NewGuid().ToString("N"), error;
                Assert.True(Payonline.CreateSucOrder(new PayonlineSucOrderInfo { Order_No = orderNo, Payment_Interface_ID = Convert.ToString(Scalar("SELECT Payment_Interface_ID FROM va_Payments WHERE PayType_Code='" + payType + "'")),
                    PaymentPlat_Trade_No = "T" + orderNo.Substring(0, 10), Biz_Type = bizType, MemberID = id, Payed_Amount = 33m, Payed_Date = DateTime.Now, Order_Create_Date = DateTime.Now,
                    BizTransaction_Type = "2", Shop_Code = "001" }, out error), error);
                form["hfPayonlineOrderNo"] = orderNo;
                form["ddlPayTypes"] = payType;
                string info = site.Post(M + undoPage + "?act=getInfo", new Dictionary<string, string> { { "bizNo", Save(page, "add", form).Split('|')[1] } });
                // Builds the URL from the pay type's interface refund URL, the bill's key (RID or
                // Charge_ID in the JSON), the business type and the unescaped Refund_Query string.
                string url = Convert.ToString(Scalar("SELECT Interface_Refund_URL FROM va_Payment_Interfaces i JOIN va_Payments p ON p.Payment_Interface_ID=i.Interface_ID WHERE p.PayType_Code='" + payType + "'"))
                    + "?chargeID=" + Regex.Match(info, "\"(?:RID|Charge_ID)\":\"?(\\d+)").Groups[1].Value + "&biztype=" + bizType + "&" + Regex.Unescape(Regex.Match(info, "\"Refund_Query\":\"([^\"]+)\"").Groups[1].Value);
                // The refund page opens with the 33.00 paid online already filled in.
                Assert.Contains("value=\"33.00\"", site.Get(url));
            };
            // Pay type "32" is used with a wallet charge (business type "1"), and pay type "42"
            // with a simple consume (business type "2").
            refund("32", "1", "/charge/member_charge.aspx", "/charge/wallet_charge_cx.aspx", new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "txtPayAmount", "33" }, { "txtDonateAmount", "0" }, { "txtRemark", "" } });
            refund("42", "2", "/consume/charge_by_simple.aspx", "/consume/charge_cx.aspx", new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" },
                { "txtTotalAmount", "33" }, { "txtChargeAmount", "33" } });
        }

        /// <summary>A member with a charged wallet (member_charge.aspx), for the jobs that spend or withdraw it.</summary>
        private string ChargedMember(string mobile, string amount)
        {
            string id = AddMember(mobile);
            // no bonus: 赠送金额 as the page opens
            string donate = Regex.Match(site.Get(M + "/charge/member_charge.aspx"), "value=\"([^\"]*)\" name=\"txtDonateAmount\"").Groups[1].Value;
            Assert.StartsWith("ok", Save("/charge/member_charge.aspx", "add", new Dictionary<string, string>
            {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "txtPayAmount", amount }, { "txtDonateAmount", donate }, { "ddlPayTypes", CashPayType() }, { "txtRemark", "" }, { "hfPayonlineOrderNo", "" }
            }));
            return id;
        }

        [Fact]
        public void Consume_SimpleConsumeListedAndReturned_BadTotalAndNoReasonRefused()
        {
            string mobile = Unique("137");
            string id = AddMember(mobile);
            Func<string, Dictionary<string, string>> consume = total => new Dictionary<string, string>
            {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" },
                { "ddlPayTypes", CashPayType() }, { "txtTotalAmount", total }, { "txtChargeAmount", total }
            };
            // Two consumes are booked: 25 and 12.5.
            string first = Save("/consume/charge_by_simple.aspx", "add", consume("25"));
            Assert.StartsWith("ok|", first);
            string second = Save("/consume/charge_by_simple.aspx", "add", consume("12.5"));
            Assert.StartsWith("ok|", second);
            // A total of 0 is refused as not greater than zero, and "abc" is refused as an invalid
            // number.
            Assert.Contains("必须为大于0", Save("/consume/charge_by_simple.aspx", "add", consume("0")));
            Assert.Contains("数字无效", Save("/consume/charge_by_simple.aspx", "add", consume("abc")));
            string bizNo = first.Split('|')[1];
            Assert.Contains(bizNo, Callback(M + "/consume/chargebook_editlist.aspx", "PageTo|$|1"));

            // The consume's Charge_ID keys the undo request.
            int chargeID = Convert.ToInt32(Scalar("SELECT Charge_ID FROM va_Charge_Master WHERE BizNo='" + bizNo + "'"));
            Func<string, Dictionary<string, string>> undo = reason => new Dictionary<string, string>
                { { "transID", chargeID.ToString() }, { "cxReason", reason }, { "operatorCode", "0000" }, { "operatorName", "冒名" }, { "actType", "1" } };
            // An empty reason is refused before anything is undone.
            Assert.Contains("未说明撤销原因", Save("/consume/charge_cx.aspx", "transCX", undo("")));
            string cx = Save("/consume/charge_cx.aspx", "transCX", undo("顾客退货"));
            Assert.StartsWith("ok|", cx);
            Assert.Equal("系统管理员", Scalar("SELECT Operator_Name FROM va_Charge_Master WHERE BizNo='" + cx.Split('|')[1] + "'"));   // the undoing operator's own name, not the posted one
            // The undo bill carries the negated amount, -25. The original is marked with
            // Bill_Status "2".
            Assert.Equal(-25m, Convert.ToDecimal(Scalar("SELECT Charges FROM va_Charge_Master WHERE BizNo='" + cx.Split('|')[1] + "'")));
            Assert.Equal("2", Convert.ToString(Scalar("SELECT Bill_Status FROM va_Charge_Master WHERE BizNo='" + bizNo + "'")));

            // the second undone from the list, by its row's undo with a reason from the list: the undo bill records the reason
            string box = Regex.Match(Callback(M + "/consume/chargebook_editlist.aspx", "PageTo|$|1"), "scx\\('([^']*)','" + second.Split('|')[1]).Groups[1].Value;
            // The reason follows the '$' in the callback argument.
            string listCx = Callback(M + "/consume/chargebook_editlist.aspx", "CX|" + box + "$会员要求|1");
            Assert.Contains("撤单成功", listCx);
            // The undo bill's number follows the reply's last '|', and its Remark records the
            // reason the list sent.
            Assert.Equal("撤单原因：会员要求", Scalar("SELECT Remark FROM va_Charge_Master WHERE BizNo='" + listCx.Substring(listCx.LastIndexOf('|') + 1) + "'"));
        }

        [Fact]
        public void UndoBills_TheChargeAndConsumeListsOfferNoUndoOfAnUndoBill()
        {
            string mobile = Unique("135");
            string id = ChargedMember(mobile, "100");
            Assert.StartsWith("ok|", Save("/consume/charge_by_simple.aspx", "add", new Dictionary<string, string>
            {
                { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" },
                { "ddlPayTypes", CashPayType() }, { "txtTotalAmount", "18" }, { "txtChargeAmount", "18" }
            }));
            // Each entry gives a list page, its table and that table's key column: first the
            // wallet charges, then the consumes.
            foreach (string[] list in new[] { new[] { "/charge/walletcharge_editlist.aspx", "va_Member_WalletCharges", "RID" }, new[] { "/consume/chargebook_editlist.aspx", "va_Charge_Master", "Charge_ID" } })
            {
                string bills = " FROM " + list[1] + " WHERE MobileNo='" + mobile + "'";
                // The member's single bill in that table gives the number and key of its undo
                // link.
                string bizNo = Convert.ToString(Scalar("SELECT BizNo" + bills)), key = Convert.ToString(Scalar("SELECT " + list[2] + bills));
                Assert.Contains("scx('" + key + "','" + bizNo + "')", Callback(M + list[0], "PageTo|$|1"));
                string cx = Callback(M + list[0], "CX|" + key + "$会员要求|1"), cxNo = cx.Substring(cx.LastIndexOf('|') + 1);
                Assert.Contains("撤单成功", cx);
                // the undone bill and its undo bill listed, neither with an undo
                string rows = Callback(M + list[0], "PageTo|$|1");
                Assert.Contains(cxNo, rows);
                // After the undo, neither the original nor the undo bill has a scx link on the
                // list.
                Assert.DoesNotMatch("scx\\('[^']*','(" + bizNo + "|" + cxNo + ")'", rows);
            }
        }

        [Fact]
        public void Withdraw_RequestsApprovedAndRefused_NoPayTypeOrReasonRefused()
        {
            string mobile = Unique("136");
            string id = ChargedMember(mobile, "100");
            SystemConfig config;
            SystemConfig.Load(out config);
            var requests = new PRINENOR.Modules.Membershop.Core.Business.Withdraw.WithdrawRequest();
            // Adds a pending request (Status "0") through the business class. It returns the
            // member's highest request RID, which is the one just added.
            Func<decimal, int> request = amount =>
            {
                string error;
                var info = new PRINENOR.Modules.Membershop.Core.Models.Withdraw.WithdrawRequestInfo
                    { MemberID = id, Request_Date = DateTime.Now, Process_Date = DateTime.Now, Withdraw_Amount = amount, Account_Type = "9", Status = "0" };
                Assert.True(requests.Add(info, config, out error), error);
                return Convert.ToInt32(Scalar("SELECT MAX(RID) FROM va_Member_Withdraw_Requests WHERE MemberID='" + id + "'"));
            };
            // Requests of 40 and 20 against the 100 charged.
            int one = request(40m), two = request(20m);

            // Approving without a pay type is refused. Approving with cash then succeeds.
            Assert.Contains("请选择支付方式", Save("/withdraw/withdrawrequest_process.aspx", "approve", new Dictionary<string, string> { { "hfKey", one.ToString() }, { "ddlPayTypes", "" }, { "txtRemark", "" } }));
            Assert.StartsWith("ok", Save("/withdraw/withdrawrequest_process.aspx", "approve", new Dictionary<string, string> { { "hfKey", one.ToString() }, { "ddlPayTypes", CashPayType() }, { "txtRemark", "已转账" } }));
            // Refusing without a reason is refused. Refusing with a reason then succeeds.
            Assert.Contains("拒绝原因", Save("/withdraw/withdrawrequest_process.aspx", "refuse", new Dictionary<string, string> { { "hfKey", two.ToString() }, { "txtReason", "" } }));
            Assert.StartsWith("ok", Save("/withdraw/withdrawrequest_process.aspx", "refuse", new Dictionary<string, string> { { "hfKey", two.ToString() }, { "txtReason", "账户信息有误" } }));

            // Only the approved 40 left the wallet: 100 − 40 = 60. The refused 20 stayed.
            Assert.Equal(60m, Convert.ToDecimal(Scalar("SELECT Account_Balance FROM va_Member_BasicInfo WHERE MemberID='" + id + "'")));
            // The approved request has Status "1" and the refused one has Status "2".
            Assert.Equal("1", Convert.ToString(Scalar("SELECT Status FROM va_Member_Withdraw_Requests WHERE RID=" + one)));
            Assert.Equal("2", Convert.ToString(Scalar("SELECT Status FROM va_Member_Withdraw_Requests WHERE RID=" + two)));
            // searched as a person does it: the list's 手机号 field and a keyword
            string list = M + "/withdraw/withdrawrequest_editlist.aspx";
            // The field value is read from the list's option labelled 手机号 rather than fixed in the
            // code.
            string field = Regex.Match(site.Get(list), "<option value=\"(\\d+)\">手机号</option>").Groups[1].Value;
            Assert.Contains(mobile, Callback(list + "?issearch=1&status=&searchfield=" + field + "&keywords=" + mobile, "PageTo|$|1"));
            // A fresh mobile number matches no request, so the search filters rather than listing
            // everything.
            Assert.DoesNotContain(mobile, Callback(list + "?issearch=1&status=&searchfield=" + field + "&keywords=" + Unique("139"), "PageTo|$|1"));
        }

        [Fact]
        public void SmsTakeMember_SearchedByABalanceOfAtLeast_FindsTheChargedMemberOnly()
        {
            string u = Unique("");
            // Both members share the suffix u. Only the "135" member is charged 100, and the "136"
            // member keeps a balance of 0.
            ChargedMember("135" + u, "100");
            AddMember("136" + u);
            string page = M + "/sms/sms_send_takemember.aspx";
            // Searches by the suffix with a balance operator of ">$" and 50.
            site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "ddlSearchField", "2" }, { "txtKeyWords", u },
                { "ddlAccountBalanceOperator", ">$" }, { "txtAccountBalance", "50" }, { "btnSearch", "查询" } });
            // The search redirects to a URL carrying the balance operator. Its list is then read
            // through the callback at that path.
            Assert.Contains("accopr=", site.Location);
            string list = Callback(site.Location.Replace(SiteClient.BaseUrl, ""), "PageTo|$|1");
            Assert.Contains("135" + u, list);
            Assert.DoesNotContain("136" + u, list);
        }

        [Fact]
        public void Vouchers_TheLookupsOfAGivenVoucherShowItsExpiryDate()
        {
            string u = Unique(""), mobile = "135" + u, id = AddMember(mobile);
            Assert.Equal("ok", Save("/voucher/voucher_create_release.aspx", "add", new Dictionary<string, string> {
                { "txtVoucherName", "九元券" + u }, { "txtFaceValue", "9" }, { "txtLimitMinConsumeAmountPerBill", "0" }, { "txtReleaseQuantity", "1" },
                { "rbnYxqOptions", "2" }, { "txtTakeEffectDate", "2026-01-01" }, { "txtExpireDate", "2099-12-31" } }));
            // The voucher number is the voucher's code followed by 100001.
            string no = Scalar("SELECT Voucher_Code FROM va_Voucher_Dict WHERE Voucher_Name='九元券" + u + "'") + "100001";
            Assert.StartsWith("ok|", Save("/sale/voucher_donate.aspx", "add", new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "txtRemark", "" }, { "hfVoucherNo", no } }));
            foreach (string info in new[] { site.Get(M + "/datasrc/get_membervoucherinfo_json.aspx?memberid=" + id + "&voucherno=" + no),
                site.Get(M + "/datasrc/get_voucherinfo_json.aspx?voucherno=" + no) })
            {
                // Both lookups give the take-effect and expiry dates posted at creation, formatted
                // as year-month-day hours:minutes.
                Assert.Contains("\"Voucher_TakeEffect_Date\":\"2026-01-01 00:00\"", info);
                Assert.Contains("\"Voucher_Expire_Date\":\"2099-12-31 00:00\"", info);
            }
        }

        [Fact]
        public void MemberItems_ThePickerListsAGivenServiceWithTheCountLeft()
        {
            // Item code 9251 in category 251 is used as an existing service. It is donated 3 times
            // at 30, an amount of 90.
            string mobile = Unique("135"), id = AddMember(mobile);
            // the seeded service 精致洗车 given three times (项目赠送), one used at 积分消费
            var item = new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id }, { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile },
                { "txtRemark", "" }, { "hfItemType", "1" }, { "hfItemCategory", "251" }, { "hfItemCode", "9251" }, { "hfItemName", "精致洗车" }, { "hfUnit", "次" },
                { "txtQuantity", "3" }, { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" },
                { "hfPrice", "30" }, { "hfAmount", "90" }, { "txtExpireDate", DateTime.Today.AddMonths(6).ToString("yyyy-MM-dd") } };
            Assert.StartsWith("ok|", Save("/goods/chargeitem_donate.aspx", "add", item));
            // The same form is reused for a points consume of 1 at a price of 0, adding the waiter
            // and total fields that page reads.
            item["txtQuantity"] = "1"; item["txtPrice"] = "0"; item["hfAmount"] = "0"; item["txtWaiterName"] = ""; item["hfWaiterCode"] = ""; item["hfTotalAmount"] = "0";
            Assert.StartsWith("ok|", Save("/consume/charge_by_point.aspx", "add", item));
            string picked = site.Get(M + "/smartdropdownlist_datasrc/get_member_chargeitems.aspx?memberid=" + id);
            // The picker's reply starts with "1|" and shows the service with 3 − 1 = 2 left.
            Assert.StartsWith("1|", picked);
            Assert.Contains("精致洗车", picked);
            Assert.Matches(">2(\\.0+)?<", picked);   // 剩余数量: three given, one used
            // given for a top-up (充值赠送): the bill named is the member's top-up
            Assert.StartsWith("ok", Save("/charge/member_charge.aspx", "add", new Dictionary<string, string> { { "hfMemberName", "李四" }, { "hfMemberID", id },
                { "hfCardNo", "C" + mobile }, { "hfMobileNo", mobile }, { "txtPayAmount", "50" }, { "txtDonateAmount", "0" }, { "ddlPayTypes", CashPayType() },
                { "txtRemark", "" }, { "hfPayonlineOrderNo", "" } }));
            // Donation type "2" names a bill: txtBizNo is set to the member's top-up number just
            // booked, with an amount of 30.
            item["ddlDonateType"] = "2"; item["hfAmount"] = "30";
            item["txtBizNo"] = Convert.ToString(Scalar("SELECT BizNo FROM va_Member_WalletCharges WHERE MemberID='" + id + "'"));
            Assert.StartsWith("ok|", Save("/goods/chargeitem_donate.aspx", "add", item));
        }

        /// <summary>A member as the member admin adds one (the member core), with the site's account key.</summary>
        internal static string AddMember(string mobile)
        {
            SystemConfig config;
            SystemConfig.Load(out config);
            DateTime now = DateTime.Now;
            MemberBasicInfo m = new MemberBasicInfo
            {
                MemberName = "李四", Sex = "1", MobileNo = mobile, CardNo = "C" + mobile, CardType = "1", Password = "123456",
                Level_Code = "01", Create_Type = "1", Got_MemberCard_Flag = "1", Status = "1", Shop_Code = "001", Shop_Name = "总店",
                BirthDate = now, Create_Date = now, Operate_Date = now, Got_MemberCard_Date = now, Last_Charge_Date = now,
                Last_Consume_Date = now, Last_Login_Date = now, Membership_ExpirationDate = now.AddYears(1)
            };
            string memberID, error;
            Assert.True(new Member().Add(m, true, 0m, 0, config, null, null, null, out memberID, out error), error);
            return memberID;
        }

        /// <summary>A cash pay type for the pay occasions, added as the operator adds one.</summary>
        private string CashPayType()
        {
            // Adds pay type "3" named 现金 only when no such row exists, so repeated calls and later
            // runs reuse the same code.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM va_Payments WHERE PayType_Code='3'")) == 0)
            {
                Assert.Equal("ok", Save("/basic/payment_edit.aspx", "add", new Dictionary<string, string> { { "txtPayTypeCode", "3" }, { "txtPayTypeName", "现金" }, { "ddlPaymentInterfaces", "" } }));
            }
            return "3";
        }
    }
}
