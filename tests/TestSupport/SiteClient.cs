/*
 * Wraps HttpClient as one user of the site. Cookies persist in a shared container, redirects are
 * never followed, and each Get or Post records the status and Location of its answer for the
 * caller to check. PostBack and Upload copy the ASP.NET hidden fields out of a page's html, so a
 * form can be submitted the way a browser would, and SignIn builds on PostBack. Xlsx builds a
 * minimal spreadsheet in memory for upload pages. Calls block on .Result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;

namespace PRINENOR.Tests
{
    /// <summary>
    /// A user of the running site (scripts/site-start.sh; address from PRINENOR_SITE_URL, default http://127.0.0.1:8080):
    /// keeps its cookies, follows no redirect, posts a page's form back with its view state.
    /// </summary>
    public class SiteClient
    {
        /// <summary>
        /// Trailing slashes are trimmed because every path passed in starts with one.
        /// </summary>
        public static readonly string BaseUrl = (Environment.GetEnvironmentVariable("PRINENOR_SITE_URL") ?? "http://127.0.0.1:8080").TrimEnd('/');
        /// <summary>
        /// Shared with the handler, so a sign-in's session cookie goes with every later call of
        /// this client, Upload included.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient http;

        /// <summary>
        /// Status and Location hold the answer to the last Get, Post, PostBack or SignIn. Location
        /// is null when that answer has no Location header.
        /// </summary>
        public HttpStatusCode Status;
        public string Location;

        public SiteClient()
        {
            // With redirects off, a 302 comes back as it is, and the test reads where it points.
            http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false });
        }

        private string Read(HttpResponseMessage r)
        {
            Status = r.StatusCode;
            Location = r.Headers.Location == null ? null : r.Headers.Location.ToString();
            // Blocks until the whole body has been read.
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
            // Copies each hidden field found in the html, HTML-decoded because attribute values
            // arrive encoded (&amp; becomes &). A field the caller already set wins, and a missing
            // one is left out. The caller's dictionary is changed in place.
            foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
            {
                Match m = Regex.Match(html, "id=\"" + name + "\" value=\"([^\"]*)\"");
                if (m.Success && !fields.ContainsKey(name)) fields[name] = WebUtility.HtmlDecode(m.Groups[1].Value);
            }
            return Post(path, fields);
        }

        /// <summary>Posts the page's form back with the button and a file in its file input (an import or upload page).</summary>
        public string Upload(string path, string button, string input, string fileName, byte[] content)
        {
            string page = Get(path);
            // A separate client on the same cookies, using the handler's default redirect
            // following. Its answer does not update Status or Location.
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }))
            using (var form = new MultipartFormDataContent())
            {
                foreach (string name in new[] { "__VIEWSTATE", "__VIEWSTATEGENERATOR", "__EVENTVALIDATION" })
                {
                    Match m = Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"");
                    if (m.Success) form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[1].Value)), name);
                }
                // The button's name is sent with an arbitrary value; ASP.NET raises the click from
                // the name being present.
                form.Add(new StringContent("x"), button);
                form.Add(new ByteArrayContent(content), input, fileName);
                return client.PostAsync(BaseUrl + path, form).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>An .xlsx with one sheet: the header row and the rows, every cell an inline string.</summary>
        public static byte[] Xlsx(string[] header, params string[][] rows)
        {
            var sheet = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>");
            var all = new List<string[]> { header };
            all.AddRange(rows);
            for (int r = 0; r < all.Count; r++)
            {
                // Rows are numbered from 1, header first. Cell references take letters from A
                // upward, so each row can hold at most 26 cells.
                sheet.Append("<row r=\"" + (r + 1) + "\">");
                for (int i = 0; i < all[r].Length; i++)
                    sheet.Append("<c r=\"" + (char)('A' + i) + (r + 1) + "\" t=\"inlineStr\"><is><t>" + WebUtility.HtmlEncode(all[r][i]) + "</t></is></c>");
                sheet.Append("</row>");
            }
            sheet.Append("</sheetData></worksheet>");
            // The smallest set of package parts: content types, the root relationship to the
            // workbook, the workbook naming one sheet, and its relationship to sheet1.xml.
            var parts = new Dictionary<string, string>
            {
                { "[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
                { "_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
                { "xl/workbook.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
                { "xl/_rels/workbook.xml.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
                { "xl/worksheets/sheet1.xml", sheet.ToString() }
            };
            using (var ms = new MemoryStream())
            {
                // leaveOpen true keeps the MemoryStream usable after the archive is disposed. The
                // archive must be disposed first so its directory is written before ToArray.
                using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    foreach (var p in parts)
                        using (var w = new StreamWriter(zip.CreateEntry(p.Key).Open(), new UTF8Encoding(false)))
                            w.Write(p.Value);
                return ms.ToArray();
            }
        }

        /// <summary>Signs in at /entry/login.aspx; true when the login page sends the user on.</summary>
        public bool SignIn(string user = "admin", string password = "123456")
        {
            string page = Get("/entry/login.aspx");
            PostBack("/entry/login.aspx", page, new Dictionary<string, string> { { "txtUserID", user }, { "txtPassword", password }, { "btnSubmit", "登录" } });
            // The login page redirects on success; any other status gives false.
            return Status == HttpStatusCode.Found;
        }
    }
}
