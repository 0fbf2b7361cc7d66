/*
 * Adds three checks to the shared admin test class. Edit pages must offer the option values the
 * server code compares against, and a donate-amount rule must round-trip through txtChargeAmount.
 * A gift picture upload must write a file that the site then serves. Cancelling a gift donation
 * must restore the stock. All of them use the signed-in site client and the Act and Callback
 * helpers of the same partial class.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    /// <summary>
    /// 017 的项目、礼品与营销策略编辑页：编辑页列出代码所比较的选项，营销策略规则以 txtChargeAmount 提交，礼品图片上传执行页面的 UpLoad，
    /// 礼品赠送撤单在库存少于赠送数量时把库存放回。
    /// </summary>
    public partial class ObneVelJobsTests
    {
        /// <summary>
        /// Each assert pins an exact option value and text, so renumbering or renaming an option on
        /// these edit pages makes the test fail.
        /// </summary>
        [Fact]
        public void EditViews_OfferTheValuesTheCodeCompares()
        {
            string item = site.Get(M + "goods/chargeitem_edit.aspx");
            Assert.Contains("<option value=\"1\">按比例计提</option>", item);
            Assert.Contains("<option value=\"2\">按金额计提</option>", item);
            Assert.Matches("name=\"rbnItemType\" value=\"2\"", item);
            Assert.Matches("<select name=\"ddlStockManage\"[^>]*>\\s*<option value=\"1\">是</option>", item);
            Assert.Matches("<select name=\"ddlAutoStockManage\"[^>]*>\\s*<option value=\"1\">是</option>", site.Get(M + "gift/gift_edit.aspx"));
            Assert.Contains("name=\"ckbMemberLevel\" value=\"01\"", site.Get(M + "sale/salestrategy_edit.aspx?shopcode=001"));

            // a rule added on the rule page is posted under the name the code reads
            string code = Act("sale/salestrategy_edit.aspx?act=add", new Dictionary<string, string> {
                { "ckbMemberLevel", "01" }, { "ddlBizType", "1" }, { "ddlLimitCustomerType", "1" }, { "hfKey", "" }, { "hfShopCode", "001" },
                { "txtBeginDate", "2026-01-01" }, { "txtEndDate", "2099-12-31" }, { "txtStrategyDesc", "" }, { "txtStrategyName", "送" + u } }).Substring(3);
            // code is the strategy code taken from the "ok|" reply. The rule is stored under it
            // and read back on the rule page, where 100 appears formatted as 100.00.
            Assert.Equal("ok", Act("sale/salestrategy_config_setdonateamountrule.aspx?act=update", new Dictionary<string, string> {
                { "hfKey", code }, { "rbnEnableRule", "1" }, { "txtChargeAmount", "100" }, { "txtDonateAmount", "10" } }));
            Assert.Contains("name=\"txtChargeAmount\" value=\"100.00\"", site.Get(M + "sale/salestrategy_config_setdonateamountrule.aspx?strategycode=" + code));
        }

        [Fact]
        public void GiftPicture_UploadWritesThePictureAndHandsItsName()
        {
            string page = M + "gift/gift_edit_uploadpic.aspx";
            // A separate HttpClient shares the site client's cookie container, so the multipart
            // upload runs in the signed-in session.
            var http = new HttpClient(new HttpClientHandler { CookieContainer = site.Cookies });
            // the form as a browser posts it: the page's view state, the button and the file field
            System.Func<byte[], string, string> upload = (bytes, fileName) =>
            {
                // Each upload fetches the page anew, so the view-state fields sent belong to a
                // fresh copy of the form.
                string html = site.Get(page);
                var form = new MultipartFormDataContent();
                foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
                {
                    Match m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
                    // Fields the page does not render are left out rather than sent empty. Values
                    // are HTML-decoded because they were read from attribute markup.
                    if (m.Success) form.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)), name);
                }
                form.Add(new StringContent("上传"), "Button1");
                form.Add(new ByteArrayContent(bytes), "upFileObj", fileName);
                // Blocks on .Result and returns the response body, which carries the script call
                // naming the saved file.
                return http.PostAsync(SiteClient.BaseUrl + page, form).Result.Content.ReadAsStringAsync().Result;
            };
            // a 40x40 PNG
            string answer = upload(System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAACgAAAAoCAIAAAADnC86AAAAMElEQVR4nO3NQQkAAAgEsMtkJsMayxKCn8H+y3S9iFgsFovFYrFYLBaLxWKxWHxnAS6Ji/n+6k7FAAAAAElFTkSuQmCC"), "cup.png");
            // The saved name is digits plus .png. An empty match means no file was reported, which
            // the next assert catches.
            string file = Regex.Match(answer, "onUploaded\\('(\\d+\\.png)'\\)").Groups[1].Value;
            Assert.NotEqual("", file);
            // The picture must then be reachable under the gift pictures' m folder.
            Assert.Equal(System.Net.HttpStatusCode.OK, http.GetAsync(SiteClient.BaseUrl + "/resources/pics/gift/m/" + file).Result.StatusCode);
            // Two arbitrary bytes named .txt must be refused with the format error.
            Assert.Contains("文件格式错误", upload(new byte[] { 1, 2 }, "cup.txt"));
        }

        /// <summary>
        /// The stock-in sets stock to 3, the donation of 2 leaves 1, and the cancel adds the 2 back
        /// to give 3.00 again.
        /// </summary>
        [Fact]
        public void GiftDonation_CancelPutsTheStockBackWhenLittleIsLeft()
        {
            string card, mobile, code = Code("41");
            string id = NewMember(out card, out mobile);
            Assert.Equal("ok", Act("gift/gift_edit.aspx?act=add", new Dictionary<string, string> {
                { "ddlAutoStockManage", "1" }, { "ddlCategory", "" }, { "hfKey", "" }, { "hfShopCode", "001" }, { "rbnItemType", "2" }, { "txtContent", "" },
                { "txtCostPoints", "10" }, { "txtInputCode", "xz" }, { "txtItemCode", code }, { "txtItemName", "香皂" + u }, { "txtItemImage", "" }, { "txtRemark", "" }, { "txtUnit", "个" } }));
            // The initial stock setup is finished before the stock-in bill is posted.
            Act("gift/chargeitem_initin.aspx?act=fininshinit", new Dictionary<string, string>());
            Assert.StartsWith("ok|", Act("gift/chargeitem_in.aspx?act=add", Bill("txtInClass", "04", "厂家", code, "香皂" + u, "3")));
            // Substring(3) drops the "ok|" prefix, leaving the donation's bill number that the
            // search below uses.
            string bizNo = Act("gift/gift_donate.aspx?act=add", new Dictionary<string, string> {
                { "ddlDonateType", "1" }, { "txtBizNo", "" }, { "hfMemberID", id }, { "hfCardNo", card }, { "hfMobileNo", mobile }, { "hfMemberName", "会员" + u },
                { "hfItemCode", code }, { "hfItemName", "香皂" + u }, { "hfUnit", "个" }, { "hfPrice", "10" }, { "txtQuantity", "2" }, { "hfAmount", "20" }, { "txtRemark", "" } }).Substring(3);
            Assert.Contains("<td>" + code + "</td><td>香皂" + u + "</td><td>1.00</td>", Callback("gift/chargeitem_stocklist.aspx", "PageTo||1"));
            // the cancel's lines go back into a stock of 1, below the 2 given
            string master = Regex.Match(Callback("gift/giftdonate_editlist.aspx?issearch=1&searchfield=6&keywords=" + bizNo, "PageTo||1"), "scx\\('(\\d+)','" + bizNo + "'\\)").Groups[1].Value;
            // The parameter carries action CX, the master id taken from the scx link, the reason
            // after $, and page 1. The 1 in the reply's second field marks success.
            Assert.StartsWith("0|1|撤单成功！", Callback("gift/giftdonate_editlist.aspx", "CX|" + master + "$误操作|1"));
            Assert.Contains("<td>" + code + "</td><td>香皂" + u + "</td><td>3.00</td>", Callback("gift/chargeitem_stocklist.aspx", "PageTo||1"));
        }
    }
}
