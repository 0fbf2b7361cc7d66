/*
 * Gets the calling client's IP address from the current request. It tries the X-Forwarded-For
 * header first, then REMOTE_ADDR, then UserHostAddress. It returns an empty string when there is
 * no request or none of these has a value.
 */
using System.Web;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 网络相关工具。
    /// </summary>
    public static partial class Net
    {
        /// <summary>
        /// 取当前请求的客户端 IP；无请求时返回空串。
        /// </summary>
        public static string GetClientIP()
        {
            HttpContext context = HttpContext.Current;
            if (context == null) return string.Empty;
            string ip = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
            if (string.IsNullOrEmpty(ip))
                ip = context.Request.ServerVariables["REMOTE_ADDR"];
            if (string.IsNullOrEmpty(ip))
                ip = context.Request.UserHostAddress;
            return ip ?? string.Empty;
        }
    }
}
