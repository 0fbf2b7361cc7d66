/*
 * Tests an SMS plugin's settings store, its send helper and its template store against the
 * database and a local HTTP listener. The settings tests write the single settings row and read it
 * back. They then drop the cached copy, so the helper reads the values just saved. The send tests
 * point the post URL at the listener, which answers one request and reports what it received.
 * Failed sends are counted in the failed-send log by a number made from the clock, and the
 * template store is taken through add, read, update, list and delete and its filter rule.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using SMSSendFailedLog = PRINENOR.Modules.Membershop.Core.Business.SMS.SMSSendFailedLog;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Business;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model;
using Xunit;

namespace PRINENOR.Tests
{
    // The settings table holds one row for all: these tests share it, so they stay in one class (run one after another).
    public class ChuanglanSettingsAndSendTests
    {
        /// <summary>
        /// The listener registers this prefix and all saved URLs are built from it, so every send
        /// goes to this host and port; HttpListener prefixes must end in a slash.
        /// </summary>
        const string Gateway = "http://127.0.0.1:18738/";

        public ChuanglanSettingsAndSendTests()
        {
            // Every test needs HttpContext.Current, whose cache SaveSettings clears, so the
            // context is set up before each one.
            WebContext.Use();
        }

        static void SaveSettings(string postUrl)
        {
            var settings = new SettingInfo
            {
                MainAccount_SID = "N0001", MainAccount_Token = "pw 1", SMS_Post_URL = postUrl, SMS_Post_URL_GW = Gateway + "gw",
                Balance_Query_URL = Gateway + "balance", Signature = "【示例】", Signature_Position = "1", SMS_Additional_Text = "退订回T"
            };
            // Update reports failure through its out error text, which becomes the assertion
            // message.
            Assert.True(new Setting().Update(settings, out string error), error);
            // Dropping the cached configuration makes the helper read the row just written;
            // otherwise it could send with an earlier test's URL.
            HttpContext.Current.Cache.Remove(Cache.CacheKey.SMS_INTERFACE_CHUANGLAN_CONFIGINFO);
        }

        // The gateway: answers one request with the given text (gzipped if asked) and gives back what it received.
        static string Gateway1(string answer, bool gzip, Func<bool> send, out bool sent)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(Gateway);
            // The listener starts before the send, so the helper's request finds it listening.
            listener.Start();
            try
            {
                // GetContext blocks until one request arrives, so it runs on another task while
                // send runs on this thread.
                Task<string> received = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] data = Encoding.UTF8.GetBytes(answer);
                    // A compressed answer with its Content-Encoding header makes the helper
                    // decompress before reading the reply; the refusal test uses this path.
                    if (gzip)
                    {
                        var packed = new MemoryStream();
                        // The GZipStream is disposed before ToArray so the gzip trailer is in the
                        // bytes sent.
                        using (var z = new GZipStream(packed, CompressionMode.Compress)) z.Write(data, 0, data.Length);
                        data = packed.ToArray();
                        ctx.Response.AddHeader("Content-Encoding", "gzip");
                    }
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    // Closing the response ends it, which lets the helper's read of the answer
                    // return.
                    ctx.Response.Close();
                    // Gives back one line such as "POST /mt <content type> <form body>", compared
                    // whole by the tests.
                    return ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + ctx.Request.ContentType + " " + body;
                });
                sent = send();
                // Waits until the listener has answered its one request.
                return received.Result;
            }
            finally
            {
                // Closing frees the prefix so the next test can register it again.
                listener.Close();
            }
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            SaveSettings(Gateway + "mt");
            SettingInfo read = new Setting().GetEntity();
            // All eight fields are compared in one fixed order, so a value stored in the wrong
            // column fails here.
            Assert.Equal(new[] { "N0001", "pw 1", Gateway + "mt", Gateway + "gw", Gateway + "balance", "【示例】", "1", "退订回T" },
                new[] { read.MainAccount_SID, read.MainAccount_Token, read.SMS_Post_URL, read.SMS_Post_URL_GW, read.Balance_Query_URL,
                        read.Signature, read.Signature_Position, read.SMS_Additional_Text });
        }

        [Fact]
        public void AnSmsReachesTheGatewayAsAUtf8FormAndAnAnswerWithAnIdIsSuccess()
        {
            SaveSettings(Gateway + "mt");
            // Two numbers joined by a comma, and a text with non-ASCII characters and an
            // ampersand, test the form encoding.
            string received = Gateway1("msgId:17010", false, () => SMSHelper.Instance().SendSMS("13800000001,13800000002", "", "验证码 123456&"), out bool sent);
            Assert.True(sent);
            // The space in the password becomes "+", the comma "%2c", and the ampersand in msg is
            // percent-encoded in UTF-8. The signature and the additional text are not added to
            // msg.
            Assert.Equal("POST /mt application/x-www-form-urlencoded;charset=utf-8 account=N0001&password=pw+1&mobile=13800000001%2c13800000002&msg="
                + HttpUtility.UrlEncode("验证码 123456&", Encoding.UTF8), received);
        }

        [Fact]
        public void ARefusedOrUnreachableSendIsFalseAndLoggedAndNothingGoesOutWithoutText()
        {
            // Up to eight digits from the clock keep this number's log rows apart from earlier
            // runs, so counts start at zero.
            string mobile = "135" + DateTime.Now.Ticks % 100000000;
            Func<int> logged = () => new SMSSendFailedLog().GetList("Interface_ID='chuanglan' AND MobileNos='" + mobile + "'", "RID").Count;
            SaveSettings(Gateway + "mt");
            // An empty text gives false without any post or log row, so no listener is needed
            // here.
            Assert.False(SMSHelper.Instance().SendSMS(mobile, "", ""));
            Assert.Equal(0, logged());

            // The refusal comes back gzipped; the logged reason is the decompressed answer in
            // lower case after a fixed prefix.
            Gateway1("ERROR:103 余额不足", true, () => SMSHelper.Instance().SendSMS(mobile, "", "hello"), out bool sent);
            Assert.False(sent);
            Assert.Equal("服务端返回：error:103 余额不足", new SMSSendFailedLog().GetList("MobileNos='" + mobile + "'", "RID")[0].Failed_Reason);
            // a refusal that carries an empty message ID is no success
            Gateway1("{\"code\":\"101\",\"msgId\":\"\",\"time\":\"20240101120000\",\"errorMsg\":\"无此用户或密码错误\"}", false, () => SMSHelper.Instance().SendSMS(mobile, "", "hello"), out sent);
            Assert.False(sent);

            // With an empty post URL the send fails without reaching the listener.
            SaveSettings("");
            Assert.False(SMSHelper.Instance().SendSMS(mobile, "", "hello"));
            // The three log rows are the gzipped refusal, the JSON refusal and the send with no
            // URL; the empty-text send left none.
            Assert.Equal(3, logged());
        }
    }

    public class ChuanglanTemplateTests
    {
        public ChuanglanTemplateTests()
        {
            WebContext.Use();
        }

        [Fact]
        public void ATemplateIsSavedReadUpdatedListedAndDeleted()
        {
            var templates = new SMSTemplate();
            // The ticks give each run its own key, so Add does not meet a row left by an earlier
            // run.
            string key = "T" + DateTime.Now.Ticks;
            var entity = new SMSTemplateInfo { Template_Key = key, Template_Value = "验证码：${Code}", Template_Desc = "验证码", Template_ID = "1001" };
            Assert.True(templates.Add(entity, out string error), error);
            Assert.True(templates.ExistsByID(key));
            SMSTemplateInfo read = templates.GetEntity(key);
            Assert.Equal(new[] { key, "验证码：${Code}", "验证码", "1001" }, new[] { read.Template_Key, read.Template_Value, read.Template_Desc, read.Template_ID });

            // UpdateTemplate changes only the value and the template ID; the description is not
            // passed.
            Assert.True(templates.UpdateTemplate(key, "新验证码：${Code}", "1002"));
            read = templates.GetList(1, 10, "Template_Key='" + key + "'", "Template_Key")[0];
            Assert.Equal(new[] { "新验证码：${Code}", "1002" }, new[] { read.Template_Value, read.Template_ID });
            // Exactly one row has this key, so Add did not store it twice.
            Assert.Equal(1, templates.GetDataListCnt("Template_Key='" + key + "'"));

            Assert.True(templates.Delete(key, out error), error);
            Assert.False(templates.ExistsByID(key));
            Assert.Empty(templates.GetList("Template_Key='" + key + "'", null));
        }

        [Fact]
        public void AFilterMayNotStartWithWhereOrAnd()
        {
            var templates = new SMSTemplate();
            // The check ignores leading spaces and case: " where" and "AND" are both refused, each
            // with its word in the message.
            Assert.Contains("where", Assert.Throws<Exception>(() => templates.GetList(" where Template_Key='x'", null)).Message);
            Assert.Contains("and", Assert.Throws<Exception>(() => templates.GetList(1, 10, "AND Template_Key='x'", null)).Message);
        }
    }
}
