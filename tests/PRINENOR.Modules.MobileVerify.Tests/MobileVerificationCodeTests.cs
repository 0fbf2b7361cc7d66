using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.MobileVerify.Model;
using Xunit;

namespace PRINENOR.Tests
{
    public class VerificationCodeTextTests
    {
        [Fact]
        public void NewCodesAreSixDigitsWithoutSevenOrTheSameDigitTwiceInARow()
        {
            for (int i = 0; i < 50; i++)
            {
                string code = MobileVerificationCode.GetNewVerificationCode();
                Assert.Matches("^[0-689]{6}$", code);
                for (int j = 1; j < code.Length; j++)
                    Assert.NotEqual(code[j - 1], code[j]);
            }
        }

        [Fact]
        public void SmsInterfaceGetsTheFieldsAsAFormPostAndAnUnreachableOneFails()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:18261/sms/");
            listener.Start();
            try
            {
                Task<string> body = Task.Run(() =>
                {
                    HttpListenerContext ctx = listener.GetContext();
                    string text = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                    ctx.Response.Close();
                    return ctx.Request.HttpMethod + " " + ctx.Request.ContentType + " " + text;
                });
                var data = new Dictionary<string, string> { { "mobileno", "13800000000" }, { "vfycode", "123456" } };
                Assert.True(SMS.PostToSMSInterface("http://127.0.0.1:18261/sms/vfycode_send.aspx", data, out string error), error);
                Assert.Equal("POST application/x-www-form-urlencoded mobileno=13800000000&vfycode=123456", body.Result);
            }
            finally
            {
                listener.Close();
            }
            Assert.False(SMS.PostToSMSInterface("http://127.0.0.1:18262/sms/", new Dictionary<string, string>(), out string failure));
            Assert.False(string.IsNullOrEmpty(failure));
        }
    }

    public class VerificationCodeRulesTests
    {
        public VerificationCodeRulesTests()
        {
            WebContext.Use();
        }

        private static MobileVerificationCodeInfo Save(string bizType, string mobileNo, string code, DateTime created, DateTime expires)
        {
            var info = new MobileVerificationCodeInfo { Biz_Type = bizType, MobileNo = mobileNo, VerificationCode = code, Create_Date = created, Expire_Date = expires };
            Assert.True(MobileVerificationCode.SaveVerificationCode(info, out string error), error);
            return info;
        }

        [Fact]
        public void ACodeChecksOnlyWhenItMatchesAndHasNotExpired()
        {
            string mobileNo = "139" + DateTime.Now.Ticks % 100000000;
            Save(MobileVerificationCode.BizType.MEMBER_REG, mobileNo, "123456", DateTime.Now, DateTime.Now.AddMinutes(10));

            Assert.True(MobileVerificationCode.CheckVerificationCode("1", mobileNo, "123456", out string error));
            Assert.False(MobileVerificationCode.CheckVerificationCode("1", mobileNo, "654321", out error));
            Assert.False(MobileVerificationCode.CheckVerificationCode("2", mobileNo, "123456", out error));
            Assert.False(MobileVerificationCode.CheckVerificationCode("1", mobileNo, "' OR '1'='1", out error));
            Assert.True(MobileVerificationCode.ExistsValidVerificationCode("1", mobileNo));

            Save("1", mobileNo, "234567", DateTime.Now.AddMinutes(-20), DateTime.Now.AddMinutes(-10));
            Assert.False(MobileVerificationCode.CheckVerificationCode("1", mobileNo, "234567", out error));
            Assert.False(MobileVerificationCode.ExistsValidVerificationCode("1", mobileNo));
        }

        [Fact]
        public void ANewCodeReplacesTheOldAndAUsedCodeIsGone()
        {
            string mobileNo = "137" + DateTime.Now.Ticks % 100000000;
            Save("7", mobileNo, "111111", DateTime.Now.AddMinutes(-2), DateTime.Now.AddMinutes(8));
            Save("7", mobileNo, "222222", DateTime.Now, DateTime.Now.AddMinutes(10));
            Assert.False(MobileVerificationCode.CheckVerificationCode("7", mobileNo, "111111", out string error));
            Assert.True(MobileVerificationCode.CheckVerificationCode("7", mobileNo, "222222", out error));

            MobileVerificationCode.DeleteOldVerificationCodes("7", mobileNo);
            Assert.False(MobileVerificationCode.CheckVerificationCode("7", mobileNo, "222222", out error));
            Assert.False(MobileVerificationCode.ExistsValidVerificationCode("7", mobileNo));
        }

        [Fact]
        public void ResendingWithinAMinuteIsRefused()
        {
            string mobileNo = "136" + DateTime.Now.Ticks % 100000000;
            Assert.True(MobileVerificationCode.CheckVerificationCodeSendCondition("5", mobileNo, out string error));
            Save("5", mobileNo, "135790", DateTime.Now, DateTime.Now.AddMinutes(10));
            Assert.False(MobileVerificationCode.CheckVerificationCodeSendCondition("5", mobileNo, out error));
            Assert.Equal("请不要频繁发送验证码！", error);
            Assert.True(MobileVerificationCode.CheckVerificationCodeSendCondition("6", mobileNo, out error));
        }
    }
}
