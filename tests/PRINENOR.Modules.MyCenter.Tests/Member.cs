using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using PRINENOR.Modules.MobileVerify;
using PRINENOR.Modules.MobileVerify.Model;
using PRINENOR.Tests;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenter.Tests
{
    /// <summary>
    /// 会员中心的使用者：经 /mycenter/member_reg.aspx 注册的新会员（站点在 PRINENOR_SITE_URL）。
    /// 短信验证码经页面的发送请求由短信插件（云短信，发往本机的短信网关替身）发出并保存，测试从数据库读出；
    /// 同一手机号一分钟内只发一次，再用时按 026 的方式直接存入验证码。
    /// </summary>
    public class Member
    {
        public readonly SiteClient Site = new SiteClient();
        public string MobileNo;
        public string MemberID;
        public string Password = "abc123";

        public static string NewMobileNo()
        {
            return "139" + DateTime.Now.ToString("ssfff") + new Random().Next(100, 999);
        }

        /// <summary>Stores a verification code for the mobile number, as the SMS plugin does when it sends one.</summary>
        public static string SaveCode(string bizType, string mobileNo)
        {
            WebContext.Use();
            string code = MobileVerificationCode.GetNewVerificationCode();
            string error;
            MobileVerificationCode.SaveVerificationCode(new MobileVerificationCodeInfo
            {
                Biz_Type = bizType, MobileNo = mobileNo, VerificationCode = code,
                Create_Date = DateTime.Now, Expire_Date = DateTime.Now.AddMinutes(10)
            }, out error);
            return code;
        }

        /// <summary>Asks the page to send a code (the page's sendMobileVfyCode call) and reads the code the SMS plugin stored.</summary>
        public string SendCode(string path, string bizType)
        {
            string answer = Site.Post(path + "?act=sendMobileVfyCode", new Dictionary<string, string> { { "txtMobileNo", MobileNo } });
            if (answer != "ok") throw new Exception("sending the code: " + answer);
            return (string)Scalar("SELECT TOP 1 VerificationCode FROM va_Mobile_VerificationCodes WHERE Biz_Type=@p0 AND MobileNo=@p1 ORDER BY RID DESC", bizType, MobileNo);
        }

        public string Reg(string page, string code)
        {
            return Site.Post("/mycenter/" + page + "?act=reg", new Dictionary<string, string> {
                { "txtMemberName", "会员" + MobileNo.Substring(7) }, { "txtPassword", Password }, { "txtPasswordConfirm", Password },
                { "txtMobileNo", MobileNo }, { "txtMobileVerificationCode", code },
                { "hfMemberCreateType", page == "member_reg_mobile.aspx" ? "3" : "2" } });
        }

        /// <summary>Registers (the page's reg call, then member_logintrans with the answer) and is signed in.</summary>
        public static Member Registered(bool mobile = false)
        {
            Member m = new Member { MobileNo = NewMobileNo() };
            string page = mobile ? "member_reg_mobile.aspx" : "member_reg.aspx";
            string answer = m.Reg(page, m.SendCode("/mycenter/" + page, "1"));
            string[] p = answer.Split('|');
            if (p[0] != "ok") throw new Exception("registration: " + answer);
            m.MemberID = p[1];
            m.Site.Get("/mycenter/member_logintrans.aspx?memberid=" + p[1] + "&sign=" + Uri.EscapeDataString(p[2]) + "&timestamp=" + p[3] + (mobile ? "&device=mobile" : ""));
            if (m.Site.Status != HttpStatusCode.Found) throw new Exception("login after registration: " + m.Site.Status);
            return m;
        }

        /// <summary>An AJAX list page's rows: the page, then its client callback "PageTo|$|1".</summary>
        public string ListRows(string path)
        {
            string page = Site.Get(path);
            return Site.PostBack(path, page, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo|$|1" } });
        }

        /// <summary>A mobile list page's rows: the page, then its "?act=PageTo" call with the page's hidden list state.</summary>
        public string MobileRows(string path)
        {
            string page = Site.Get(path);
            Func<string, string> hidden = id => WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(page, "id=\"" + id + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value);
            return Site.Post(path.Split('?')[0] + "?act=PageTo", new Dictionary<string, string> { { "pageIndex", "1" }, { "rdCnt", hidden("hfRdCnt") },
                { "pageSize", hidden("hfPageSize") }, { "sqlCondition", hidden("hfSQLCondition") }, { "customArgs", hidden("hfCustomArgs") } });
        }

        /// <summary>Points earned (as a shop's sale records them through 009's point book).</summary>
        public void EarnPoints(int points)
        {
            WebContext.Use();
            PRINENOR.FX.Core.Config.SystemConfig config;
            PRINENOR.FX.Core.Config.SystemConfig.Load(out config);
            using (TransactionWrapper trans = new TransactionWrapper(PRINENOR.BizComponents.Member.Core.Config.DBConfig.ConnectionString, IsolationLevel.ReadCommitted))
            {
                trans.BeginTrans();
                new PRINENOR.BizComponents.Member.Core.Business.MemberPointBook().Add(MemberID, points, DateTime.Now, "", "", "001", "总店", "消费积分", config, trans.Transaction);
                trans.Complete();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            WebContext.Use();
            List<System.Data.SqlClient.SqlParameter> ps = new List<System.Data.SqlClient.SqlParameter>();
            for (int i = 0; i < values.Length; i++) ps.Add(new System.Data.SqlClient.SqlParameter("@p" + i, values[i]));
            return SQLHelper.ExecuteScalar(PRINENOR.Modules.MobileVerify.Config.DBConfig.ConnectionString, CommandType.Text, sql, ps.ToArray());
        }
    }
}
