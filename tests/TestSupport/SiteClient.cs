using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace PRINENOR.Tests
{
    /// <summary>
    /// A user of the running site (scripts/site-start.sh; address from PRINENOR_SITE_URL, default http://127.0.0.1:8080):
    /// keeps its cookies, follows no redirect, posts a page's form back with its view state.
    /// </summary>
    public class SiteClient
    {
        public static readonly string BaseUrl = (Environment.GetEnvironmentVariable("PRINENOR_SITE_URL") ?? "http://127.0.0.1:8080").TrimEnd('/');
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient http;

        public HttpStatusCode Status;
        public string Location;

        public SiteClient()
        {
            http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false });
        }

        private string Read(HttpResponseMessage r)
        {
            Status = r.StatusCode;
            Location = r.Headers.Location == null ? null : r.Headers.Location.ToString();
            return r.Content.ReadAsStringAsync().Result;
        }

        public string Get(string path)
        {
            return Read(http.GetAsync(BaseUrl + path).Result);
        }

        /// <summary>Posts plain form fields (an AJAX call such as ?act=save).</summary>
        public string Post(string path, Dictionary<string, string> fields)
        {
            return Read(http.PostAsync(BaseUrl + path, new FormUrlEncodedContent(fields)).Result);
        }

        /// <summary>Posts the page's form back: the fields given, with the view state of the page's html.</summary>
        public string PostBack(string path, string html, Dictionary<string, string> fields)
        {
            foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                Match m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success && !fields.ContainsKey(name)) fields[name] = WebUtility.HtmlDecode(m.Groups[1].Value);
            }
            return Post(path, fields);
        }

        /// <summary>Signs in at /entry/login.aspx; true when the login page sends the user on.</summary>
        public bool SignIn(string user = "admin", string password = "123456")
        {
            string page = Get("/entry/login.aspx");
            PostBack("/entry/login.aspx", page, new Dictionary<string, string> { { "txtUserID", user }, { "txtPassword", password }, { "btnSubmit", "登录" } });
            return Status == HttpStatusCode.Found;
        }
    }
}
