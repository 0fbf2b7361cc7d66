/*
 * Shared string constants for the SMS code: a request path, a charset name, a date-time pattern
 * and a gzip encoding token.
 */
namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.SDK.Util
{
    public sealed class Constants
    {
        /** 获取普通短信API  */
        public const string API_RECEIVE_SMS_AS_XML = "/mt";

        public const string CHARSET_UTF8 = "utf-8";

        /// <summary>
        /// Used by SmsDictionary.Add to format DateTime values with a 24-hour clock.
        /// </summary>
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        public const string CONTENT_ENCODING_GZIP = "gzip";
    }
}
