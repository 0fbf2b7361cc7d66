using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 编码转换：汉字取拼音首字母（按 GB2312 一级汉字区位）。
    /// </summary>
    public static class CodeChangeHelper
    {
        private static readonly int[] AreaCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481, 55290 };
        private const string Letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// 取字符串各字的拼音首字母（大写）；非汉字原样保留（字母转大写）。
        /// </summary>
        public static string GetPinYinCodeUpper(string text)
        {
            if (string.IsNullOrEmpty(text)) return string.Empty;
            Encoding gb = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (c < 0x80) { sb.Append(char.ToUpperInvariant(c)); continue; }
                byte[] b = gb.GetBytes(c.ToString());
                if (b.Length < 2) continue;
                int code = b[0] * 256 + b[1];
                for (int i = 25; i >= 0; i--)
                {
                    if (code >= AreaCodes[i] && code < AreaCodes[i + 1] && AreaCodes[i] != AreaCodes[i + 1])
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
