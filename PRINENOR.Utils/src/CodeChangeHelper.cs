/*
 * Builds an uppercase initials code. ASCII letters and digits are kept and uppercased, and other
 * ASCII is dropped. Each other character is encoded as GB2312, and its two-byte code picks a
 * letter from Letters at the matching AreaCodes index.
 */
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 编码转换工具。
    /// </summary>
    public static class CodeChangeHelper
    {
        // GB2312一级汉字按拼音排序，各声母的起始区位码
        private static readonly int[] AreaCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481, 55290 };
        private const string Letters = "ABCDEFGHJJKLMNOPQRSTWWWXYZ";

        /// <summary>
        /// 取汉字拼音首字母（大写）；字母、数字原样（大写），其他字符略去。
        /// </summary>
        public static string GetPinYinCodeUpper(string source)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(source)) return string.Empty;
            Encoding gb = Encoding.GetEncoding("GB2312");
            foreach (char c in source)
            {
                if (c < 128)
                {
                    if (char.IsLetterOrDigit(c)) sb.Append(char.ToUpper(c));
                    continue;
                }
                byte[] b = gb.GetBytes(c.ToString());
                if (b.Length < 2) continue;
                // Codes below AreaCodes[0], or at 55290 and above, match no entry, and the
                // character is dropped. The downward scan takes the last start code that is not
                // above the value, so 48200 stops at index 9 (48119) and gives J. Repeated start
                // codes line up with repeated letters, so either index gives the same letter.
                int code = b[0] * 256 + b[1];
                for (int i = Letters.Length - 1; i >= 0; i--)
                {
                    if (code >= AreaCodes[i] && code < 55290)
                    {
                        sb.Append(Letters[i]);
                        break;
                    }
                }
            }
            return sb.ToString();
        }
    }
}
