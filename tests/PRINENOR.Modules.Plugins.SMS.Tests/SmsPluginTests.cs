/*
 * End-to-end tests of the site's SMS plugins: verification codes, gateway refusals, the operator's
 * config pages and member notices. Messages that reach the gateway are read from its outbox file,
 * one tab-separated line per message, and filtered by number. Each test draws a new number from
 * the clock, so lines from earlier runs never match. Stored codes and send records are checked
 * with SQL, and refusals in the failed-send log. The operator tests sign in through a site client,
 * post forms as a browser would and restore any settings they change in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Utils;
using Xunit;

// The plugins share one settings row each, the site's caches and the gateway's outbox: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRINENOR.Tests
{
    /// <summary>
    /// The SMS gateway stand-in's outbox (scripts/db-start.sh: $RUN_DIR/sms-outbox.txt; PRINENOR_SMS_OUTBOX names another).
    /// </summary>
    static class Outbox
    {
        /// <summary>
        /// The environment variable overrides the default path, so the tests read the outbox the
        /// gateway writes.
        /// </summary>
        static readonly string File = Environment.GetEnvironmentVariable("PRINENOR_SMS_OUTBOX") ?? "/tmp/prinenor-pg/sms-outbox.txt";

        // "gateway<TAB>text" of each message to the number, oldest first
        public static List<string> To(string mobile)
        {
            // With no outbox yet, no number has any message.
            if (!System.IO.File.Exists(File)) return new List<string>();
            // Only lines with exactly four tab-separated fields count: the second is the plugin,
            // the third the number, the fourth the text. A line "x\tyunsms\t13712345678\thi" gives
            // "yunsms\thi" for 13712345678.
            return System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).Where(f => f.Length == 4 && f[2] == mobile)
                .Select(f => f[1] + "\t" + f[3]).ToList();
        }

        public static string NewMobile()
        {
            // Sleeping two milliseconds makes two calls in a row give different numbers.
            Thread.Sleep(2);
            // Ticks / 10000 are milliseconds, so this yields "137" plus eight zero-padded digits,
            // eleven digits in all; the numbers repeat only after 100000000 ms.
            return "137" + (DateTime.Now.Ticks / 10000 % 100000000).ToString("D8");
        }
    }

    public class VerificationCodeJobTests
    {
        public VerificationCodeJobTests()
        {
            // The SQL helpers and config reads below run inside this web context.
            WebContext.Use();
        }

        static void AskForCode(string plugin, string mobile)
        {
            // as the member pages (027, 028, 044) ask: 026 posts biztype, mobileno and a new code to the plugin's vfycode_send page
            string url = SiteClient.BaseUrl + new SMSInterface().GetEntity(plugin).Interface_VerificationCodeSendPage_URL;
            var data = new Dictionary<string, string> { { "biztype", "0" }, { "mobileno", mobile }, { "vfycode", MobileVerificationCode.GetNewVerificationCode() } };
            // True means only that the post succeeded; whether a message went out is checked in
            // the outbox.
            Assert.True(SMS.PostToSMSInterface(url, data, out string error), error);
        }

        [Fact]
        public void AMemberGetsACodeThroughThePluginInUseAndOnlyThatCodeChecksUntilItExpires()
        {
            string inUse = PRINENOR.FX.Core.Config.SystemConfig.BizConfig.GetConfigItemValueFromDB("SMS_INTERFACE_ID");
            // The outbox prefix asserted below depends on this being the configured plugin.
            Assert.Equal("yunsms", inUse);
            string mobile = Outbox.NewMobile();
            AskForCode(inUse, mobile);

            string sms = Assert.Single(Outbox.To(mobile));
            // The code is cut out of the message text, not read from the database, so this checks
            // what the member receives.
            string code = System.Text.RegularExpressions.Regex.Match(sms, @"验证码是(\d{6})，15分钟内有效").Groups[1].Value;
            Assert.StartsWith("yunsms\t", sms);
            Assert.True(MobileVerificationCode.CheckVerificationCode("0", mobile, code, out string error));
            // The wrong code is any six digits that differ from the real one, so the check cannot
            // pass by chance.
            Assert.False(MobileVerificationCode.CheckVerificationCode("0", mobile, code == "123456" ? "654321" : "123456", out error));
            // the code's length is the plugin's, not the posted code's
            string other = Outbox.NewMobile();
            Assert.True(SMS.PostToSMSInterface(SiteClient.BaseUrl + "/plugins/sms/yunsms/vfycode_send.aspx", new Dictionary<string, string> { { "biztype", "0" }, { "mobileno", other }, { "vfycode", "1" } }, out error), error);
            // The stored code has six digits although "1" was posted, so the plugin makes its own
            // code.
            Assert.Matches(@"^\d{6}$", new DataHelper().Code(other));

            // Moving the expiry one minute into the past makes the same code fail, which shows
            // expiry is checked.
            SQLHelper.ExecuteNonQuery(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                "UPDATE va_Mobile_VerificationCodes SET Expire_Date=DATEADD(minute,-1,GETDATE()) WHERE MobileNo=@MobileNo",
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobile));
            Assert.False(MobileVerificationCode.CheckVerificationCode("0", mobile, code, out error));
        }

        [Fact]
        public void EachTemplatePluginSendsTheCodeItWasGivenInItsGatewaysForm()
        {
            string aliyun = Outbox.NewMobile(), yuntongxun = Outbox.NewMobile();
            AskForCode("aliyun", aliyun);
            AskForCode("yuntongxun", yuntongxun);

            // These plugins send a code they make themselves, so the expected text uses the stored
            // code.
            string code = new DataHelper().Code(aliyun);
            // This gateway gets the signature, a template name and the code as JSON under one key.
            Assert.Equal(new[] { "aliyun\t【示例公司】SMS_154950918 {\"VerificationCode\":\"" + code + "\"}" }, Outbox.To(aliyun));
            code = new DataHelper().Code(yuntongxun);
            // This gateway gets a template ID and a comma list: the code and 15.
            Assert.Equal(new[] { "yuntongxun\ttemplate=100018 datas=" + code + ",15" }, Outbox.To(yuntongxun));
        }

        [Fact]
        public void AMemberAskingAgainWithinAMinuteOrWithoutANumberGetsNothing()
        {
            string mobile = Outbox.NewMobile();
            AskForCode("yunsms", mobile);
            AskForCode("yunsms", mobile);
            // The second request within a minute sends nothing, so only one message reaches the
            // number.
            Assert.Single(Outbox.To(mobile));

            var data = new Dictionary<string, string> { { "biztype", "0" }, { "mobileno", "" }, { "vfycode", "123456" } };
            // With an empty number the post still succeeds but nothing is sent.
            Assert.True(SMS.PostToSMSInterface(SiteClient.BaseUrl + "/plugins/sms/yunsms/vfycode_send.aspx", data, out string error), error);
            Assert.Empty(Outbox.To(""));
        }

        [Fact]
        public void SmscatStoresTheCodeAMemberAsksForWithNoOperatorSignedIn()
        {
            // the member pages post with no operator's session; the GSM device sends it, so nothing reaches the gateway
            string mobile = Outbox.NewMobile();
            AskForCode("smscat", mobile);
            // The code is stored and valid although no operator is signed in.
            Assert.True(MobileVerificationCode.ExistsValidVerificationCode("0", mobile));
            Assert.Empty(Outbox.To(mobile));
            // its text waits in the send list for the device
            Assert.Contains("您的验证码是" + new DataHelper().Code(mobile) + "，15分钟内有效", Convert.ToString(SQLHelper.ExecuteScalar(PRINENOR.FX.Core.Config.DBConfig.ConnectionString,
                CommandType.Text, "SELECT SMS_Content FROM va_SMS_Send_Items WHERE MobileNo=@MobileNo AND Send_Status='3'", SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobile))));
        }

        class DataHelper
        {
            /// <summary>
            /// ExecuteScalar gives null when the number has no code, and Convert.ToString turns
            /// that into an empty string.
            /// </summary>
            public string Code(string mobile)
            {
                return Convert.ToString(SQLHelper.ExecuteScalar(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                    "SELECT VerificationCode FROM va_Mobile_VerificationCodes WHERE MobileNo=@MobileNo",
                    SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobile)));
            }
        }
    }

    public class GatewayRefusalTests
    {
        public GatewayRefusalTests()
        {
            WebContext.Use();
        }

        static int Logged(string plugin, string mobile, out string reason)
        {
            // Rows are ordered by RID, so the reason returned is the latest; it is null when there
            // is none.
            var logs = new SMSSendFailedLog().GetList("Interface_ID='" + plugin + "' AND MobileNos='" + mobile + "'", "RID");
            reason = logs.Count > 0 ? logs[logs.Count - 1].Failed_Reason : null;
            return logs.Count;
        }

        [Fact]
        public void YunsmsRefusesAWrongPasswordOrNumberAndEachRefusalIsLoggedWithItsCode()
        {
            var settings = new PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business.Setting();
            // The saved settings are kept so the finally block can restore them.
            var saved = settings.GetEntity();
            string mobile = Outbox.NewMobile(), reason;
            try
            {
                // A twelve-digit number is refused with status 112, and the refusal is logged
                // under that number.
                Assert.False(PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobile + "0", null, "短信"));
                Assert.Equal(1, Logged("yunsms", mobile + "0", out reason));
                Assert.Equal("状态码：112", reason);
                // An empty text gives false and logs nothing.
                Assert.False(PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobile, null, ""));
                Assert.Equal(0, Logged("yunsms", mobile, out reason));

                // Only the clone gets the wrong password, so the saved settings stay as they were
                // for the restore.
                var wrong = saved.Clone();
                wrong.MainAccount_Token = "not-the-password";
                Assert.True(settings.Update(wrong, out string error), error);
                // Without dropping the cached settings the helper would still send with the right
                // password.
                HttpContext.Current.Cache.Remove("SMS_INTERFACE_YUNSMS_CONFIGINFO");
                Assert.False(PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobile, null, "短信"));
                Assert.Equal(1, Logged("yunsms", mobile, out reason));
                Assert.Equal("状态码：101", reason);
                // Neither refusal reached the outbox.
                Assert.Empty(Outbox.To(mobile));
            }
            finally
            {
                // The restore runs even when an assertion fails; its error is not checked here.
                settings.Update(saved, out string error);
                HttpContext.Current.Cache.Remove("SMS_INTERFACE_YUNSMS_CONFIGINFO");
            }
            // After the restore the same number is sent to, and it is the only outbox line for it.
            Assert.True(PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SMSHelper.Instance().SendSMS(mobile, null, "短信"));
            Assert.Equal(new[] { "yunsms\t短信" }, Outbox.To(mobile));
        }

        [Fact]
        public void YuntongxunSendsNothingWithoutATemplateAndLogsTheGatewaysAnswerToAWrongNumber()
        {
            string mobile = Outbox.NewMobile(), reason;
            var helper = PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.SMSHelper.Instance();
            // With no template nothing is sent or logged, as the count below shows.
            Assert.False(helper.SendSMS(mobile, "", new[] { "1" }));
            // A "1" in front makes the number twelve digits, which the gateway refuses with a
            // status code.
            Assert.False(helper.SendSMS("1" + mobile, "100018", new[] { "123456", "15" }));
            Assert.Equal(0, Logged("yuntongxun", mobile, out reason));
            Assert.Equal(1, Logged("yuntongxun", "1" + mobile, out reason));
            // The logged reason holds the gateway's status code and message as key=value pairs.
            Assert.Equal("statusCode=160042;statusMsg=号码格式有误;", reason);
            Assert.True(helper.SendSMS(mobile, "100001", new[] { "张三", "A001" }));
            Assert.Equal(new[] { "yuntongxun\ttemplate=100001 datas=张三,A001" }, Outbox.To(mobile));
        }
    }
}

namespace PRINENOR.Tests
{
    public class OperatorJobTests
    {
        /// <summary>
        /// One client per test keeps the operator's session across the pages it opens.
        /// </summary>
        readonly SiteClient site = new SiteClient();

        public OperatorJobTests()
        {
            WebContext.Use();
            // Every test here needs an operator's session, so signing in is asserted before any
            // test runs.
            Assert.True(site.SignIn());
        }

        // the config page's text fields and the checked radio button, as a browser posts them
        static Dictionary<string, string> Fields(string html)
        {
            // Only text inputs and the checked radio of each group are kept, as a browser posts
            // them; a later input with the same name replaces an earlier one.
            var fields = new Dictionary<string, string>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(html, "<input ([^>]*)>"))
            {
                // Gives the attribute's value, or an empty string when the tag lacks it.
                string Attr(string name) => System.Text.RegularExpressions.Regex.Match(m.Groups[1].Value, name + "=\"([^\"]*)\"").Groups[1].Value;
                if (Attr("type") == "text" || (Attr("type") == "radio" && m.Value.Contains("checked")))
                    fields[Attr("name")] = System.Net.WebUtility.HtmlDecode(Attr("value"));
            }
            return fields;
        }

        string Save(string plugin, Dictionary<string, string> fields)
        {
            // The page answers "ok" on success and "code|message" when it refuses.
            return site.Post("/plugins/sms/" + plugin + "/config.aspx?act=save", fields);
        }

        [Fact]
        public void AnOperatorConfiguresEachPluginAndAnEmptyFieldIsRefused()
        {
            foreach (string plugin in new[] { "aliyun", "smscat", "yunsms" })
            {
                string page = "/plugins/sms/" + plugin + "/config.aspx?interfaceID=" + plugin;
                // The page's current values are kept so the finally block can post them back.
                Dictionary<string, string> saved = Fields(site.Get(page));
                var changed = new Dictionary<string, string>(saved);
                changed["txtSignature"] = "新签名" + plugin;
                changed["txt_MEMBER_FREEZE_NOTIFICATION_MSG"] = saved["txt_MEMBER_FREEZE_NOTIFICATION_MSG"] + "（" + plugin + "）";
                try
                {
                    Assert.Equal("ok", Save(plugin, changed));
                    Dictionary<string, string> read = Fields(site.Get(page));
                    Assert.Equal(changed["txtSignature"], read["txtSignature"]);
                    Assert.Equal(changed["txt_MEMBER_FREEZE_NOTIFICATION_MSG"], read["txt_MEMBER_FREEZE_NOTIFICATION_MSG"]);
                    // The new signature is also read through the interface entity, which shows the
                    // save reached the database.
                    Assert.Equal(changed["txtSignature"], new SMSInterface().GetEntity(plugin).Signature);

                    changed["txtSignature"] = "";
                    // An empty signature is refused with code 01 and nothing is stored, so the
                    // page still shows the last signature saved.
                    Assert.Equal("01|短信签名不能为空！", Save(plugin, changed));
                    Assert.Equal("新签名" + plugin, Fields(site.Get(page))["txtSignature"]);
                }
                finally
                {
                    // Posting the saved fields back leaves each plugin as it was.
                    Save(plugin, saved);
                }
            }
        }

        [Fact]
        public void AMemberFreezeNoticeGoesThroughThePluginAndIsRecordedAsSent()
        {
            string mobile = Outbox.NewMobile(), memberID = "M" + mobile;
            string cs = PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            // The member row goes straight into the table, so only the notice page is under test.
            SQLHelper.ExecuteNonQuery(cs, CommandType.Text,
                "INSERT INTO va_Member_BasicInfo(MemberID,Member_Name,MobileNo,CardNo,Status,Account_Balance,Account_Points,BirthDate,Create_Date,Operate_Date," +
                "Got_MemberCard_Date,Last_Charge_Date,Last_Consume_Date,Last_Login_Date,Membership_ExpirationDate)" +
                "VALUES(@MemberID,'张三',@MobileNo,@MemberID,'1',0,0,GETDATE(),GETDATE(),GETDATE(),GETDATE(),GETDATE(),GETDATE(),GETDATE(),GETDATE())",
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID), SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobile));
            // The history row of type '3' is the freeze record; SCOPE_IDENTITY returns its new ID,
            // which serves as bizno below.
            object logID = SQLHelper.ExecuteScalar(cs, CommandType.Text,
                "INSERT INTO va_Member_KeyInfo_Histories(MemberID,Member_Name,Old_Value,New_Value,Operate_Date,Shop_Code,Shop_Name,Info_Type)" +
                "VALUES(@MemberID,'张三','','','2026-01-02 03:04:05','0001','总店','3');SELECT SCOPE_IDENTITY()",
                SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, memberID));

            site.Get("/plugins/sms/yunsms/biztransaction_notify.aspx?biztype=membermanage&act=freeze&bizno=" + logID);
            // The text uses the member's name, the history row's time without seconds and its shop
            // name.
            string text = "【示例公司】尊敬的张三，您的会员卡已于2026-01-02 03:04在总店挂失。示例公司";
            Assert.Equal(new[] { "yunsms\t" + text }, Outbox.To(mobile));
            // The notice is also stored as a send record under this plugin.
            Assert.Equal(text, SQLHelper.ExecuteScalar(cs, CommandType.Text,
                "SELECT m.SMS_Content FROM va_SMS_Send_Master m JOIN va_SMS_Send_Items i ON i.MasterID=m.RID WHERE i.MobileNo=@MobileNo AND m.SMS_Interface_ID='yunsms'",
                SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobile)));

            site.Get("/plugins/sms/yunsms/biztransaction_notify.aspx?biztype=membermanage&act=freeze&bizno=0");
            site.Get("/plugins/sms/yunsms/biztransaction_notify.aspx?biztype=unknown&bizno=" + logID);
            // Bizno 0 and an unknown biztype send nothing more.
            Assert.Single(Outbox.To(mobile));
        }

        [Fact]
        public void AChargeAndAConsumeOnTheAdminPagesSendTheirNoticesThroughThePluginInUse()
        {
            const string M = "/modules/membershop";
            string mobile = Outbox.NewMobile();
            Assert.Equal("ok", site.Post("/bizcomponents/member/member_register_simple.aspx?act=add",
                new Dictionary<string, string> { { "txtName", "赵六" }, { "txtMobileNo", mobile }, { "txtCardNo", "K" + mobile } }));
            string id = Convert.ToString(SQLHelper.ExecuteScalar(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text,
                "SELECT MemberID FROM va_Member_BasicInfo WHERE MobileNo=@MobileNo", SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, mobile)));
            // Charge and consume share these fields, so each bill gets its own fresh dictionary.
            Func<Dictionary<string, string>> bill = () => new Dictionary<string, string> {
                { "hfMemberName", "赵六" }, { "hfMemberID", id }, { "hfCardNo", "K" + mobile }, { "hfMobileNo", mobile }, { "ddlPayTypes", "3" },
                { "txtRemark", "" }, { "hfPayonlineOrderNo", "" }, { "txtMerchant_hiddenValue", "" }, { "txtMerchant", "" }, { "hfStrategyCode", "" } };
            var charge = bill();
            charge["txtPayAmount"] = "100";
            charge["txtDonateAmount"] = "10";
            var consume = bill();
            consume["txtTotalAmount"] = consume["txtChargeAmount"] = "25";

            // with "notify the member" (ckbNotify) ticked, the notice page is opened with the bill's number
            string bizNo = site.Post(M + "/charge/member_charge.aspx?act=add", charge);
            // The save answers "x|number", and the part after the bar is the bill number.
            site.Get(M + "/notification/biztransaction_notify.aspx?biztype=walletcharge&bizno=" + bizNo.Split('|')[1]);
            bizNo = site.Post(M + "/consume/charge_by_simple.aspx?act=add", consume);
            site.Get(M + "/notification/biztransaction_notify.aspx?biztype=consumecharge&bizno=" + bizNo.Split('|')[1]);

            List<string> sent = Outbox.To(mobile);
            Assert.Equal(2, sent.Count);
            // The charge of 110 is the 100 paid plus the 10 given, and the balance matches it.
            Assert.Matches("^yunsms\t【示例公司】尊敬的赵六，您于[-0-9: ]+在总店充值110.00元（实付100.00元，赠送10.00元），账户余额110.00元。示例公司$", sent[0]);
            // After the 25 consume the balance is still 110 and the points are 25.
            Assert.Matches("^yunsms\t【示例公司】尊敬的赵六，您于[-0-9: ]+在总店消费25.00元（现金），积分余额25，账户余额110.00元。示例公司$", sent[1]);
        }

        [Fact]
        public void AFreeMessageWithAnAmpersandReachesTheNumberWhole()
        {
            // 023's free send saves the numbers, then its view opens the plugin's send page with the text
            string mobile = Outbox.NewMobile(), text = "店庆满100元送10元&积分翻倍";
            // The save's answer may carry whitespace, so it is trimmed before the comparison.
            Assert.Equal("ok", site.Post("/modules/membershop/sms/sms_send_free.aspx?act=add", new Dictionary<string, string> {
                { "hfSMSInterfaceID", "yunsms" }, { "hfSMSInterfaceName", "云短信" }, { "hfSMSInterfaceSendType", "1" }, { "ddlSendReason", "9" },
                { "rbnSendOption", "1" }, { "txtPlanningSendDate", "" }, { "txtTemplateID", "" }, { "txtContent", text }, { "txtMobileNo", mobile } }).Trim());
            // EscapeDataString turns the ampersand into %26, so the whole text arrives as one
            // content value.
            site.Get("/plugins/sms/yunsms/sms_send.aspx?content=" + Uri.EscapeDataString(text));
            Assert.Equal(new[] { "yunsms\t" + text }, Outbox.To(mobile));
        }

        [Fact]
        public void AliyunRefusesAWrongSecretAndTheRefusalIsLoggedUnderAliyun()
        {
            string page = "/plugins/sms/aliyun/config.aspx?interfaceID=aliyun";
            Dictionary<string, string> saved = Fields(site.Get(page));
            // Only the secret changes; the rest of the saved fields are posted unchanged.
            var wrong = new Dictionary<string, string>(saved) { ["txtAccessKeySecret"] = "not-the-secret" };
            string mobile = Outbox.NewMobile();
            try
            {
                Assert.Equal("ok", Save("aliyun", wrong));
                var data = new Dictionary<string, string> { { "biztype", "0" }, { "mobileno", mobile }, { "vfycode", "123456" } };
                // The post succeeds even though the gateway refuses the send.
                Assert.True(SMS.PostToSMSInterface(SiteClient.BaseUrl + "/plugins/sms/aliyun/vfycode_send.aspx", data, out string error), error);
            }
            finally
            {
                Save("aliyun", saved);
            }
            Assert.Empty(Outbox.To(mobile));
            // After the refusal no valid code is stored for the number.
            Assert.False(MobileVerificationCode.ExistsValidVerificationCode("0", mobile));
            var log = Assert.Single(new SMSSendFailedLog().GetList("MobileNos='" + mobile + "'", "RID"));
            Assert.Equal("aliyun", log.Interface_ID);
            // The reason keeps the gateway's error code after the fixed prefix.
            Assert.StartsWith("服务端返回：SignatureDoesNotMatch", log.Failed_Reason);
        }
    }
}
