/*
 * Drives the membershop consume pages on a running site while signed in. Services are added
 * through the item form, and cash bills of one line are made through item checkout. The consume
 * detail list is then searched the way a person would: the field's option value is read from the
 * page's dropdown and sent with a keyword, so each search lists only the matching bills. A second
 * test sets a member price on one item and a member-level rate on another, then reads the discount
 * lookup item checkout uses.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.Tests
{
    /// <summary>
    /// 023's 消费明细 (consume/charge_item_editlist) searched as a person does it: a 查询字段 its view offers and a keyword;
    /// the member price 项目收银 offers a member.
    /// </summary>
    public class MembershopConsumeSearchTests
    {
        private const string M = "/modules/membershop";
        private readonly SiteClient site = new SiteClient();
        private readonly string u = (DateTime.Now.Ticks % 100000000).ToString("D8");

        public MembershopConsumeSearchTests()
        {
            WebContext.Use();
            Assert.True(site.SignIn());
        }

        private string Callback(string page, string arg)
        {
            string reply = site.PostBack(page, site.Get(page), new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", arg } });
            // Drops everything up to and including the first "|" of the callback reply. If there
            // is no "|", IndexOf gives -1 and the whole reply is kept.
            return reply.Substring(reply.IndexOf('|') + 1);
        }

        private string Save(string page, string act, Dictionary<string, string> form)
        {
            return site.Post(M + page + "?act=" + act, form).Trim();
        }

        /// <summary>A service of 洗护服务 (db/025_membershop_mobile.sql's category 251), added as the item form adds one.</summary>
        private string NewService(string itemCode, string name, string price, string memberPrice)
        {
            // Shop "000" and category "251|1" place the service under 洗护服务. A member discount of 1
            // means no discount, so the member price given here is the only member pricing set.
            return Save("/goods/chargeitem_edit.aspx", "add", new Dictionary<string, string> {
                { "hfShopCode", "000" }, { "txtItemCode", itemCode }, { "txtItemName", name }, { "txtInputCode", "x" }, { "txtItemImage", "" },
                { "txtUnit", "次" }, { "ddlCategory", "251|1" }, { "txtPrice", price }, { "txtPurchasePrice", "0" }, { "ddlCommisionType", "0" },
                { "txtCommisionXS", "0" }, { "ddlStockManage", "0" }, { "txtMinLevelNumber", "0" }, { "ddlIsDeviceIDEnabled", "0" },
                { "ddlIsSupportSaleActivity", "1" }, { "ddlIsSupportAppointment", "0" }, { "txtMemberDiscount", "1" }, { "txtMemberPrice", memberPrice },
                { "ddlIsReleasedToPortal", "0" }, { "txtRemark", "" }, { "txtContent", "" } });
        }

        /// <summary>A 项目收银 of one service line paid in cash; the bill's number.</summary>
        private string Consume(string memberID, string name, string cardNo, string mobile, string itemCode, string itemName)
        {
            // A single line at price 30 and quantity 1 makes every amount field 30. Pay type 3 is
            // cash.
            string reply = Save("/consume/charge_by_item.aspx", "add", new Dictionary<string, string> {
                { "hfMemberName", name }, { "hfMemberID", memberID }, { "hfCardNo", cardNo }, { "hfMobileNo", mobile }, { "txtMerchant_hiddenValue", "" },
                { "txtMerchant", "" }, { "txtRemark", "" }, { "hfStrategyCode", "" }, { "hfPayonlineOrderNo", "" }, { "txtDebtCustomerName", "" },
                { "txtDebtMobileNo", "" }, { "hfPayAmount", "30" }, { "hfVoucherNo", "" }, { "hfVoucherFaceValue", "" }, { "ddlPayTypes", "3" },
                { "hfItemType", "1" }, { "hfItemCategory", "251" }, { "hfItemName", itemName }, { "hfItemCode", itemCode }, { "hfItemSpecCode", "" },
                { "hfItemSpecValue", "" }, { "hfItemDeviceIDs", "" }, { "hfUnit", "次" }, { "hfPrice", "30" }, { "txtFinalPrice", "30" },
                { "txtQuantity", "1" }, { "hfAmount", "30" }, { "txtWaiterName", "" }, { "hfWaiterCode", "" }, { "hfTotalAmount", "30" },
                { "hfTotalCharges", "30" }, { "hfExtendKeyValues", "" } });
            Assert.StartsWith("ok|", reply);
            // A successful reply is "ok|" followed by the bill number, so skipping three
            // characters leaves just the number.
            return reply.Substring(3);
        }

        [Fact]
        public void ConsumeLines_SearchedByItemNameOrMemberName_ListOnlyThatItemsOrMembersLines()
        {
            // a second service of 洗护服务
            Assert.Equal("ok", NewService("J" + u, "剪发" + u, "30", "30"));
            // Adds a new member, 李四, through the shared job test helper, using a mobile number
            // built from the suffix.
            string mobile = "137" + u, lisi = MembershopJobTests.AddMember(mobile);
            // This bill for 李四 uses item 9251, 精致洗车, whose name contains 洗车.
            string wash = Consume(lisi, "李四", "C" + mobile, mobile, "9251", "精致洗车");
            string cut = Consume("0070000001", "张三", "C0070001", "13800070001", "J" + u, "剪发" + u);   // a member db/z007_member.sql seeds

            string list = M + "/consume/charge_item_editlist.aspx", view = site.Get(list);
            // The field's numeric option value is looked up by its visible text in the list page's
            // dropdown, and the keyword is URL-escaped before it goes into the query.
            Func<string, string, string> search = (field, keywords) => Callback(list + "?issearch=1&searchfield="
                + Regex.Match(view, "<option value=\"(\\d+)\">" + field + "</option>").Groups[1].Value + "&keywords=" + Uri.EscapeDataString(keywords), "PageTo|$|1");
            // "洗车" matches 精致洗车 but not the 剪发 service. "张三" matches only the second bill's
            // member.
            string byItem = search("项目名称", "洗车"), byName = search("会员姓名", "张三");
            Assert.Contains(wash, byItem);
            Assert.DoesNotContain(cut, byItem);
            Assert.Contains(cut, byName);
            Assert.DoesNotContain(wash, byName);
        }

        [Fact]
        public void ItemCashier_AMembersLineTakesTheItemsMemberPriceOrTheLevelsRate()
        {
            // 单价 120: one item with 会员价 100, one with none whose level 01 has the rate 0.9 (项目折扣设置-会员等级)
            Assert.Equal("ok", NewService("8" + u, "洗车" + u, "120", "100"));
            Assert.Equal("ok", NewService("7" + u, "打蜡" + u, "120", "0"));
            // Item 7 plus the suffix gets the rate 0.9 for level 01. A price of 0 leaves the rate
            // to decide the price.
            Assert.Equal("ok", Save("/goods/chargeitem_discountsetting_memberlevel.aspx", "update", new Dictionary<string, string> {
                { "hfKey", "7" + u }, { "hfItemPrice", "120" }, { "hfMemberLevelCode", "01" }, { "txtDiscount", "0.9" }, { "txtPrice", "0" } }));
            Func<string, string> discount = itemCode => site.Get(M + "/consume/get_chargeitem_discount.aspx?itemcode=" + itemCode + "&levelcode=01");
            // The lookup replies with a kind and a value separated by "|". Kind 2 carries the
            // member price of 100.00, and kind 1 carries the level's rate of 0.90.
            Assert.Equal("2|100.00", discount("8" + u));
            Assert.Equal("1|0.90", discount("7" + u));
            // 项目收银 asks it for each line added while a member is found
            Assert.Contains("get_chargeitem_discount.aspx?itemcode=", site.Get(M + "/consume/charge_by_item.aspx"));
        }
    }
}
