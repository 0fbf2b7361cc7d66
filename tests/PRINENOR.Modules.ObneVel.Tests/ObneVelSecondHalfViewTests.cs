using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using PRINENOR.Tests;
using Xunit;

namespace PRINENOR.Modules.ObneVel.Tests
{
    /// <summary>
    /// 017 第二部分的页面（issue 28 所见）：编辑页列出代码所比较的选项，营销策略规则以 txtChargeAmount 提交，礼品图片上传执行页面的 UpLoad。
    /// </summary>
    public partial class ObneVelJobsTests
    {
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
            Assert.Equal("ok", Act("sale/salestrategy_config_setdonateamountrule.aspx?act=update", new Dictionary<string, string> {
                { "hfKey", code }, { "rbnEnableRule", "1" }, { "txtChargeAmount", "100" }, { "txtDonateAmount", "10" } }));
            Assert.Contains("name=\"txtChargeAmount\" value=\"100.00\"", site.Get(M + "sale/salestrategy_config_setdonateamountrule.aspx?strategycode=" + code));
        }

        [Fact]
        public void GiftPicture_UploadWritesThePictureAndHandsItsName()
        {
            string page = M + "gift/gift_edit_uploadpic.aspx";
            string html = site.Get(page);
            var form = new MultipartFormDataContent();
            foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                Match m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success) form.Add(new StringContent(System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)), name);
            }
            form.Add(new StringContent("上传"), "Button1");
            // an 8x8 PNG
            form.Add(new ByteArrayContent(System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAFUlEQVR4nGP8z8DAwMDAxMDAwMAAAB0AAv8V0Q8AAAAASUVORK5CYII=")), "upFileObj", "cup.png");
            var http = new HttpClient(new HttpClientHandler { CookieContainer = site.Cookies });
            string answer = http.PostAsync(SiteClient.BaseUrl + page, form).Result.Content.ReadAsStringAsync().Result;
            string file = Regex.Match(answer, "onUploaded\\('(\\d+\\.png)'\\)").Groups[1].Value;
            Assert.NotEqual("", file);
            Assert.Equal(System.Net.HttpStatusCode.OK, http.GetAsync(SiteClient.BaseUrl + "/resources/pics/gift/m/" + file).Result.StatusCode);
            Assert.Contains("请指定要上传的文件", site.PostBack(page, html, new Dictionary<string, string> { { "Button1", "上传" } }));
        }
    }
}
