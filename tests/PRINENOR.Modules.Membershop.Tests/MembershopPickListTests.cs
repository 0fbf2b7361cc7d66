/*
 * Drives the membershop pages over HTTP through a signed-in SiteClient, then checks what they
 * saved by querying the database directly. Each test creates its own data, with names and mobile
 * numbers made unique by the suffix u. Save posts a form to a module page with an act query.
 * Option reads the value of a list entry from page HTML, and Register creates a member and returns
 * its MemberID. One test switches SYSTEM_APPLY_MODE in the database and always restores it in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using PRINENOR.Utils;
using Xunit;
using DBConfig = PRINENOR.BizComponents.Member.Core.Config.DBConfig;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's pick lists over HTTP: 选取会员's 查询字段, the 商户 list of 项目收银 in merchant mode (SYSTEM_APPLY_MODE 2),
    /// the 服务人员 list of 计次消费.
    /// </summary>
    public class MembershopPickListTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        /// <summary>
        /// Ticks modulo 100000000 is padded to eight digits (a remainder of 42 gives "00000042"),
        /// so "133" + u is always an 11-digit mobile number.
        /// </summary>
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        /// <summary>
        /// xUnit builds a new instance for every test, so each test signs in again and fails here
        /// if the sign-in is refused.
        /// </summary>
        public MembershopPickListTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        /// <summary>
        /// The arguments alternate between parameter name and value, so an even count is needed.
        /// Every value is sent as NVarChar.
        /// </summary>
        private static object Scalar(string sql, params object[] nameValues)
        {
            var ps = new List<System.Data.SqlClient.SqlParameter>();
            for (int i = 0; i < nameValues.Length; i += 2) ps.Add(SQLHelper.MakeInParam((string)nameValues[i], SqlDbType.NVarChar, nameValues[i + 1]));
            return SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, sql, ps.ToArray());
        }

        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>The value of the option a view's list shows with the text given.</summary>
        private static string Option(string html, string text)
        {
            // This matches only the exact markup <option value="...">text</option>. When nothing
            // matches, Groups[1].Value is "", which callers treat as "not listed".
            return Regex.Match(html, "<option value=\"([^\"]*)\">" + Regex.Escape(text) + "</option>").Groups[1].Value;
        }

        /// <summary>A member registered at 新会员登记 (with the introducer's ID in 推荐人, if any); its MemberID.</summary>
        internal static string Register(SiteClient site, string name, string mobile, string introducerID = "")
        {
            // The registration page answers "ok" on success. The card number is derived from the
            // mobile, so it is unique whenever the mobile is.
            Assert.Equal("ok", site.Post("/bizcomponents/member/member_register.aspx?act=add&pwd=123456", new Dictionary<string, string>
            {
                { "txtName", name }, { "ddlSex", "1" }, { "txtBirthDate", "1990-01-02" }, { "txtAddress", "" }, { "txtMobileNo", mobile }, { "txtWeixinNo", "" },
                { "txtEmail", "" }, { "txtLevel_hiddenValue", "01" }, { "txtCardNo", "K" + mobile }, { "txtIntroducerName", "" }, { "hfIntroducerID", introducerID },
                { "txtSalesmanName", "" }, { "hfSalesmanCode", "" }, { "txtIDCardNo", "" }, { "txtPhoto", "" }, { "txtRemark", "" }
            }).Trim());
            // The member is found again by mobile, which relies on the suffix u to keep the mobile
            // unique in this run.
            return Convert.ToString(Scalar("SELECT MemberID FROM va_Member_BasicInfo WHERE MobileNo=@m", "@m", mobile));
        }

        [Fact]
        public void SmsTakeMember_SearchedByMobile_FindsOneOfTwoMembers()
        {
            Register(site, "周一" + u, "133" + u);
            Register(site, "周二" + u, "134" + u);
            string page = M + "/sms/sms_send_takemember.aspx";
            // Searching field 2 for the first member's full mobile number makes the site redirect;
            // the new Location carries the search into its query string.
            site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "ddlSearchField", "2" }, { "txtKeyWords", "133" + u }, { "btnSearch", "查询" } });
            Assert.Contains("searchfield=2", site.Location);
            // The base URL is stripped off so the found page can be fetched by path. The callback
            // PageTo|$|1 asks the page for the first page of its list.
            string found = site.Location.Replace(SiteClient.BaseUrl, ""), list = site.PostBack(found, site.Get(found), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo|$|1" } });
            Assert.Contains("周一" + u, list);
            // The second member's mobile starts with 134, so it cannot contain the 133 keyword.
            Assert.DoesNotContain("周二" + u, list);
        }

        [Fact]
        public void MerchantMode_AnItemConsumeWithTheMerchantChosenSaves_WithoutOneIsRefused()
        {
            // The category is created first so that the merchant form below can pick it by its
            // name through Option.
            Assert.Equal("ok", Save("/basic/merchantcategory_edit.aspx", "add", new Dictionary<string, string> { { "ddlCategories", "" }, { "txtCategoryCode", "" }, { "txtCategoryName", "商场" + u } }));
            // The HTML fetched here supplies the postback state, and getNewCode supplies the code
            // the new merchant is saved under.
            string edit = M + "/basic/merchant_edit.aspx", html = site.Get(edit), code = site.Post(edit + "?act=getNewCode", new Dictionary<string, string>()).Trim(), name = "东门餐厅" + u;
            Assert.Equal("ok", site.PostBack(edit + "?act=add", html, new Dictionary<string, string> {
                { "txtMerchantCode", code }, { "txtMerchantName", name }, { "txtInputCode", "" }, { "ddlCategory", Option(html, "商场" + u) }, { "txtMerchantAddress", "" },
                { "txtMerchantManager", "" }, { "txtMerchantPhone", "" }, { "txtBusinessHours", "" }, { "txtShopPhoto", "" }, { "txtAPIKey", "" }, { "rblAPIStatus", "1" },
                { "txtRemark", "" }, { "hfKey", "" } }).Trim());
            // the 商户 list of 项目收银 gives the merchant's code with its name
            Assert.Equal(code, Option(site.Get(M + "/consume/charge_by_item.aspx"), name));
            // Only the merchant fields vary between calls. The amounts agree with each other: a
            // price of 30 times a quantity of 1 gives 30.
            Func<string, string, Dictionary<string, string>> consume = (merchantCode, merchantName) => new Dictionary<string, string> {
                { "hfMemberName", "张三" }, { "hfMemberID", "0070000001" }, { "hfCardNo", "C0070001" }, { "hfMobileNo", "13800070001" },
                { "txtMerchant_hiddenValue", merchantCode }, { "txtMerchant", merchantName }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" },
                { "txtDebtCustomerName", "" }, { "txtDebtMobileNo", "" }, { "hfPayAmount", "30" }, { "hfVoucherNo", "" },
                { "hfVoucherFaceValue", "" }, { "ddlPayTypes", "3" }, { "hfItemType", "1" }, { "hfItemCategory", "251" }, { "hfItemName", "精致洗车" },
                { "hfItemCode", "9251" }, { "hfItemSpecCode", "" }, { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" }, { "hfUnit", "次" },
                { "hfPrice", "30" }, { "txtFinalPrice", "30" }, { "txtQuantity", "1" }, { "hfAmount", "30" }, { "txtWaiterName", "" },
                { "hfWaiterCode", "" }, { "hfTotalAmount", "30" }, { "hfTotalCharges", "30" }, { "hfExtendKeyValues", "" } };
            // The current mode is remembered so the finally block can put it back.
            string mode = Convert.ToString(Scalar("SELECT ConfigValue FROM va_System_Params WHERE ConfigKey='SYSTEM_APPLY_MODE'"));
            // the mode set in the database; a save of the settings page (IP限制, saved as it is) has the site read it again
            Action<string> setMode = value =>
            {
                Scalar("UPDATE va_System_Params SET ConfigValue=@v WHERE ConfigKey='SYSTEM_APPLY_MODE'", "@v", value);
                Func<string, string> setting = key => Convert.ToString(Scalar("SELECT ConfigValue FROM va_System_Params WHERE ConfigKey=@k", "@k", key));
                // The IP settings are posted with their current database values, so this save
                // changes nothing itself and only makes the site reload its parameters.
                Assert.Equal("ok", Save("/basic/system_iplimit_config.aspx", "save", new Dictionary<string, string> {
                    { "rbnVisitLimitByIP", setting("VISIT_LIMIT_BY_IP") }, { "rbnVisitIPLimitMode", setting("VISIT_IPLIMIT_MODE") }, { "txtVisitIPLimitList", setting("VISIT_IPLIMIT_LIST") } }));
            };
            // Merchant mode has to be in force before the charge is posted. The finally block
            // restores it even when an assertion fails.
            setMode("2");
            try
            {
                string saved = Save("/consume/charge_by_item.aspx", "add", consume(code, name));
                Assert.StartsWith("ok|", saved);
                // A successful save answers "ok|" followed by the BizNo, so Substring(3) leaves
                // just the BizNo.
                Assert.Equal(code, Convert.ToString(Scalar("SELECT Merchant_Code FROM va_Charge_Master WHERE BizNo=@b", "@b", saved.Substring(3))));
                // The same consume with an empty merchant has to be rejected while merchant mode
                // is on.
                Assert.Contains("[商户]该项不能为空（或商户信息不正确）!", Save("/consume/charge_by_item.aspx", "add", consume("", "")));
            }
            finally { setMode(mode); }
        }

        [Fact]
        public void CardConsume_TheWaiterChosenIsSavedOnTheLine()
        {
            string waiter = "美发师" + u, mobile = "135" + u;
            Assert.Equal("ok", Save("/basic/employee_edit.aspx", "add", new Dictionary<string, string>
                { { "txtEmployeeName", waiter }, { "txtInputCode", "mfs" }, { "txtMobileNo", "139" + u }, { "ddlDuty", "" }, { "ddlEmployeeType", "02" }, { "ddlShops", "001" } }));
            // the 服务人员 list of 计次消费 gives the employee's code with the name
            string code = Option(site.Get(M + "/consume/pc_charge_edit.aspx"), waiter);
            // An empty code would mean the new employee is missing from the 服务人员 list.
            Assert.NotEqual("", code);
            string id = Register(site, "周三" + u, mobile);
            Assert.Equal("ok", Save("/pointcard/charge_by_free.aspx", "add", new Dictionary<string, string> { { "hfMemberName", "周三" + u }, { "hfMemberID", id },
                { "hfCardNo", "K" + mobile }, { "hfMobileNo", mobile }, { "ddlPayTypes", "3" }, { "ddlPointCards", "9271" }, { "hfPayonlineOrderNo", "" },
                { "terms", "" }, { "txtRemark", "" } }));   // a count card db/025_membershop_mobile.sql seeds
            // The member has just received a single count card, so the first chkItem value on the
            // member's list is that card.
            string card = Regex.Match(site.Get(M + "/consume/get_member_pointcardlist.aspx?memberid=" + id), "name=\"chkItem\" value=\"([^\"]*)\"").Groups[1].Value;
            string saved = Save("/consume/pc_charge_edit.aspx", "add", new Dictionary<string, string> {
                { "hfMemberName", "周三" + u }, { "hfMemberID", id }, { "hfCardNo", "K" + mobile }, { "hfMobileNo", mobile }, { "pointCard", card },
                { "txtConsumeQuantity", "1" }, { "txtWaiter", waiter }, { "txtWaiter_hiddenValue", code }, { "txtPassword", "" } });
            Assert.StartsWith("ok|", saved);
            // Filtering on both BizNo and Waiter_Code means a line saved with a different waiter
            // returns no row, which Convert.ToString turns into "", so the assertion fails.
            Assert.Equal(waiter, Convert.ToString(Scalar("SELECT Waiter_Name FROM va_Charge_Items_View WHERE BizNo=@b AND Waiter_Code=@c", "@b", saved.Substring(3), "@c", code)));
        }
    }
}
