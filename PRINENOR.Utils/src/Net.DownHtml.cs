/*
 * Downloads a page's text with an HTTP GET through WebClient, decoding it with the given encoding.
 * An address that is not absolute is resolved under the current request's application root, so
 * HttpContext.Current must be set in that case.
 */
using System;
using System.Net;
using System.Text;
using System.Web;

namespace PRINENOR.Utils
{
    public static partial class Net
    {
        /// <summary>
        /// 以 HTTP GET 取得一个地址的页面内容。相对地址（如 "shop/admin/..."）按当前请求的站点根解析。
        /// </summary>
        public static string DownHtmlCodeByUrl(string url, Encoding encoding)
        {
            Uri uri;
            // Text that parses as a file: URI is also treated as relative, so it is resolved
            // against the site rather than read from disk.
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Scheme == Uri.UriSchemeFile)
            {
                Uri root = new Uri(HttpContext.Current.Request.Url, HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/");
                uri = new Uri(root, url.TrimStart('/'));
            }
            using (WebClient client = new WebClient())
            {
                client.Encoding = encoding;
                return client.DownloadString(uri);
            }
        }
    }
}
