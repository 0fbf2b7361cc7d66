/*
 * Drives the running site with one HttpClient per test instance, which keeps its own cookies and
 * does not follow redirects, so tests can check 302 status codes and Location headers. Get returns
 * the body along with the status and location; Post copies the view-state hidden fields out of
 * HTML fetched earlier, so the site takes it as a form postback. CallBack joins the two for list
 * paging and deleting. Any test that needs a session must call SignIn itself.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace PRINENOR.FX.Web.Tests
{
    /// <summary>
    /// 在运行中的站点上（scripts/site-start.sh；地址取 PRINENOR_SITE_URL，默认 http://127.0.0.1:8080）走各项作业。
    /// </summary>
    [Trait("site", "1")]
    public class SiteJobsTests
    {
        /// <summary>
        /// Read once; the trailing slash is trimmed because every path below starts with "/".
        /// </summary>
        private static readonly string BaseUrl = (Environment.GetEnvironmentVariable("PRINENOR_SITE_URL") ?? "http://127.0.0.1:8080").TrimEnd('/');
        private readonly CookieContainer cookies = new CookieContainer();
        private readonly HttpClient http;

        public SiteJobsTests()
        {
            // With automatic redirects off, a 302 stays visible to the test instead of being
            // followed.
            http = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false });
        }

        private string Get(string path, out HttpStatusCode status, out string location)
        {
            HttpResponseMessage r = http.GetAsync(BaseUrl + path).Result;
            status = r.StatusCode;
            // Location is null when the response has no Location header.
            location = r.Headers.Location == null ? null : r.Headers.Location.ToString();
            return r.Content.ReadAsStringAsync().Result;
        }

        private static string Hidden(string html, string name)
        {
            // Expects the id attribute right before value, exactly as written in the pattern; a
            // field that is not found becomes "", and the post is still sent.
            Match m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : "";
        }

        private HttpResponseMessage Post(string path, string html, Dictionary<string, string> fields)
        {
            // Writes into the caller's dictionary, which is then sent as the form body.
            fields["__VIEWSTATE"] = Hidden(html, "__VIEWSTATE");
            fields["__VIEWSTATEGENERATOR"] = Hidden(html, "__VIEWSTATEGENERATOR");
            return http.PostAsync(BaseUrl + path, new FormUrlEncodedContent(fields)).Result;
        }

        private HttpResponseMessage SignIn(string password, string userID = "admin")
        {
            HttpStatusCode s; string l;
            // The login page is fetched first only to get its view state for the postback.
            string page = Get("/entry/login.aspx", out s, out l);
            return Post("/entry/login.aspx", page, new Dictionary<string, string> { { "txtUserID", userID }, { "txtPassword", password }, { "btnSubmit", "登录" } });
        }

        [Fact]
        public void SignIn_ReachFrameMenus_LogOut()
        {
            HttpResponseMessage wrong = SignIn("wrong-password");
            Assert.Contains("账号或密码错误", wrong.Content.ReadAsStringAsync().Result);

            HttpResponseMessage right = SignIn("123456");
            // A correct sign-in answers 302 to the frame page; after logout, the same frame page
            // redirects back to login.
            Assert.Equal(HttpStatusCode.Found, right.StatusCode);
            Assert.EndsWith("frame_s_v2.aspx", right.Headers.Location.ToString());

            HttpStatusCode s; string l;
            string frame = Get("/entry/frame_s_v2.aspx", out s, out l);
            Assert.Equal(HttpStatusCode.OK, s);
            Assert.Contains("/admin/tools/database_backup_editlist.aspx", frame);

            Get("/entry/Logout.aspx", out s, out l);
            Get("/entry/frame_s_v2.aspx", out s, out l);
            Assert.Equal(HttpStatusCode.Found, s);
            Assert.Contains("login.aspx", l);
        }

        // 账号无对应的员工时登录被拒，也不留登录凭证（再开框架页仍转到登录页）
        [Fact]
        public void SignIn_AccountWithoutEmployee_RefusedAndNotSignedIn()
        {
            PRINENOR.Tests.WebContext.Use();
            // Copies the admin row under a new user ID with an employee number of NOEMP; NOT
            // EXISTS lets the insert run again on later runs without adding a duplicate.
            PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, System.Data.CommandType.Text,
                "INSERT INTO va_UPMS_Users(UserID,Password,EmployeeNo,State,RoleID) SELECT 'noemployee',Password,'NOEMP',State,RoleID FROM va_UPMS_Users WHERE UserID='admin' AND NOT EXISTS(SELECT 1 FROM va_UPMS_Users WHERE UserID='noemployee')");
            Assert.Contains("该账户无对应的员工编号", SignIn("123456", "noemployee").Content.ReadAsStringAsync().Result);
            HttpStatusCode s; string l;
            // A fresh client holds only the cookies from this refused sign-in, so a redirect to
            // login shows no session was left.
            Get("/entry/frame_s_v2.aspx", out s, out l);
            Assert.Equal(HttpStatusCode.Found, s);
            Assert.Contains("login.aspx", l);
        }

        [Fact]
        public void BackUpDatabase_RecordListed()
        {
            SignIn("123456");
            HttpStatusCode s; string l;
            Assert.Equal("ok", Get("/admin/tools/database_backup.aspx?act=backupDatabase", out s, out l));

            string page = Get("/admin/tools/database_backup_list.aspx", out s, out l);
            string list = Post("/admin/tools/database_backup_list.aspx", page,
                new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", "PageTo||1" } }).Content.ReadAsStringAsync().Result;
            // A backup file name of 14 digits followed by .bak must appear in the first page of
            // the list.
            Assert.Matches(@"\d{14}\.bak", list);
        }

        private string PostForm(string path, Dictionary<string, string> fields)
        {
            // Posts bare fields with no view state, for act= handlers that read the form directly.
            return http.PostAsync(BaseUrl + path, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
        }

        private string CallBack(string path, string param)
        {
            HttpStatusCode s; string l;
            string page = Get(path, out s, out l);
            return Post(path, page, new Dictionary<string, string> { { "__CALLBACKID", "__Page" }, { "__CALLBACKPARAM", param } }).Content.ReadAsStringAsync().Result;
        }

        [Theory]
        [InlineData("favmenu")]
        [InlineData("topestmenu")]
        public void UserMenus_AddListDelete(string menu)
        {
            SignIn("123456");
            // Items 102 and 105 are added, and the list must then show exactly the two rows whose
            // names match the pattern; both are deleted in one callback, and the second name must
            // be gone afterwards.
            string take = "/userpreferences/" + menu + "_takemenuitems.aspx?act=add", list = "/userpreferences/" + menu + "_editlist.aspx";
            Assert.Equal("01|请选择要添加的项目!", PostForm(take, new Dictionary<string, string> { { "keyString", "" } }));
            Assert.Equal("ok", PostForm(take, new Dictionary<string, string> { { "keyString", "102,105" } }));

            string rows = CallBack(list, "PageTo||1");
            MatchCollection ids = Regex.Matches(rows, @"<td>(\d+)</td><td>(备份记录|二维码生成)</td>");
            Assert.Equal(2, ids.Count);

            Assert.Contains("成功删除 2 条", CallBack(list, "Del|" + ids[0].Groups[1].Value + "," + ids[1].Groups[1].Value + "$RID|1"));
            Assert.DoesNotContain("二维码生成", CallBack(list, "PageTo||1"));
        }

        [Fact]
        public void BackUpDatabase_OprLogAndDownloadLogListed()
        {
            SignIn("123456");
            HttpStatusCode s; string l;
            Assert.Equal("ok", Get("/admin/tools/database_backup.aspx?act=backupDatabase", out s, out l));
            Assert.Contains("备份数据库：", CallBack("/admin/tools/database_backup_oprlogs.aspx", "PageTo||1"));

            // Takes the ID in the first row of the backup list's first page.
            string id = Regex.Match(CallBack("/admin/tools/database_backup_list.aspx", "PageTo||1"), @"<tr><td>(\d+)</td>").Groups[1].Value;
            string download = "/admin/tools/database_backup_download.aspx?backupID=" + id;
            // The download is a button postback, and the file it returns must be a PostgreSQL
            // dump.
            HttpResponseMessage file = Post(download, Get(download, out s, out l), new Dictionary<string, string> { { "btnDownload", "下载" } });
            Assert.Contains("PostgreSQL database dump", file.Content.ReadAsStringAsync().Result);
            // The download log for that backup must list the local client address, and the log for
            // backupID=0 must not.
            Assert.Contains("<td>127.0.0.1</td>", CallBack("/admin/tools/database_backup_downloadlogs.aspx?backupID=" + id, "PageTo||1"));
            Assert.DoesNotContain("<td>127.0.0.1</td>", CallBack("/admin/tools/database_backup_downloadlogs.aspx?backupID=0", "PageTo||1"));
        }

        [Fact]
        public void AdminLogin_OpensAndIsWhereASignedOutAdminPageLeads()
        {
            HttpStatusCode s; string l;
            // No SignIn here, so an admin page must redirect to exactly /admin/login.aspx, which
            // is then fetched by hand.
            Get("/admin/tools/database_backup_config.aspx", out s, out l);
            Assert.Equal(HttpStatusCode.Found, s);
            Assert.Equal("/admin/login.aspx", l);
            string page = Get(l, out s, out l);
            Assert.Equal(HttpStatusCode.OK, s);
            Assert.Contains("id=\"txtUserID\"", page);
            // the service period (TECHNICALSERVICE_DATE_RANGE, none seeded) decides: the sign-in button stays disabled
            Assert.Contains("解析“服务期限”日期字符串失败", page);
        }

        [Fact]
        public void BackupConfig_SavesTheFolderAndChecksItsKind()
        {
            SignIn("123456");
            string save = "/admin/tools/database_backup_config.aspx?act=save";
            // Folder type 1 (in-site) must start with "/" and type 2 must not; after a valid save,
            // the config page shows the saved folder.
            Assert.Equal("[备份目录]不能为空！", PostForm(save, new Dictionary<string, string> { { "rblBackupFolderType", "1" }, { "txtBackupFolder", "" } }));
            Assert.Equal("[站内目录]必须以“/”开头！", PostForm(save, new Dictionary<string, string> { { "rblBackupFolderType", "1" }, { "txtBackupFolder", "App_Data/backup" } }));
            Assert.Equal("[站外目录]不能以“/”开头！", PostForm(save, new Dictionary<string, string> { { "rblBackupFolderType", "2" }, { "txtBackupFolder", "/App_Data/backup" } }));
            Assert.StartsWith("ok", PostForm(save, new Dictionary<string, string> { { "rblBackupFolderType", "1" }, { "txtBackupFolder", "/App_Data/backup" } }));
            HttpStatusCode s; string l;
            Assert.Contains("value=\"/App_Data/backup\"", Get("/admin/tools/database_backup_config.aspx", out s, out l));
        }

        [Fact]
        public void BackupEditList_DeletesOneBackupAtATime()
        {
            SignIn("123456");
            HttpStatusCode s; string l;
            Assert.Equal("ok", Get("/admin/tools/database_backup.aspx?act=backupDatabase", out s, out l));
            // Waits just over a second between the two backups, so they are made in different
            // seconds.
            System.Threading.Thread.Sleep(1100);
            Assert.Equal("ok", Get("/admin/tools/database_backup.aspx?act=backupDatabase", out s, out l));
            string list = "/admin/tools/database_backup_editlist.aspx";
            MatchCollection ids = Regex.Matches(CallBack(list, "PageTo|$|1"), "name=\"chkItem\" value=\"(\\d+)\"");
            Assert.True(ids.Count >= 2);
            // Selecting two backups is refused; deleting one succeeds and its checkbox value
            // leaves the list.
            Assert.EndsWith("每次只能选中一项进行删除！", CallBack(list, "Del|" + ids[0].Groups[1].Value + "," + ids[1].Groups[1].Value + "$|1"));
            Assert.EndsWith("删除成功！", CallBack(list, "Del|" + ids[0].Groups[1].Value + "$|1"));
            Assert.DoesNotContain("value=\"" + ids[0].Groups[1].Value + "\"", CallBack(list, "PageTo|$|1"));
        }

        [Fact]
        public void QRCodeCreator_GivesPng()
        {
            HttpResponseMessage r = http.GetAsync(BaseUrl + "/admin/QRCodeCreator.aspx?content=" + Uri.EscapeDataString(BaseUrl + "/entry/login.aspx")).Result;
            Assert.Equal("image/png", r.Content.Headers.ContentType.MediaType);
            byte[] png = r.Content.ReadAsByteArrayAsync().Result;
            // Checks the PNG signature: bytes 1 to 3 of the body must be 'P', 'N', 'G', and the
            // body must be over 100 bytes long.
            Assert.True(png.Length > 100 && png[1] == (byte)'P' && png[2] == (byte)'N' && png[3] == (byte)'G');
        }
    }
}
