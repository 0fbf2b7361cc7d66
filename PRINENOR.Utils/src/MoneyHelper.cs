using System;
using System.Globalization;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 金额工具。
    /// </summary>
    public class MoneyHelper
    {
        private static readonly string[] Digits = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
        private static readonly string[] Units = { "", "拾", "佰", "仟" };
        private static readonly string[] Sections = { "", "万", "亿", "万亿" };

        /// <summary>
        /// 金额（如 "1234.50"）写成人民币大写（"壹仟贰佰叁拾肆元伍角"）；整数金额以“整”结尾。
        /// </summary>
        public string MoneyToChinese(string money)
        {
            decimal amount = Math.Round(Math.Abs(decimal.Parse(money, CultureInfo.InvariantCulture)), 2);
            long yuan = (long)Math.Floor(amount);
            int fen = (int)((amount - yuan) * 100);
            int jiao = fen / 10;
            fen = fen % 10;

            StringBuilder sb = new StringBuilder();
            if (yuan > 0)
            {
                string integer = IntegerToChinese(yuan);
                sb.Append(integer).Append("元");
            }
            if (jiao == 0 && fen == 0)
            {
                if (yuan == 0) sb.Append("零元");
                sb.Append("整");
                return sb.ToString();
            }
            if (jiao > 0)
            {
                sb.Append(Digits[jiao]).Append("角");
            }
            else if (yuan > 0)
            {
                sb.Append("零");
            }
            if (fen > 0)
            {
                sb.Append(Digits[fen]).Append("分");
            }
            return sb.ToString();
        }

        private static string IntegerToChinese(long value)
        {
            StringBuilder result = new StringBuilder();
            int section = 0;
            bool needZero = false;
            while (value > 0)
            {
                int part = (int)(value % 10000);
                StringBuilder sb = new StringBuilder();
                if (part > 0)
                {
                    bool zero = false;
                    for (int i = 3; i >= 0; i--)
                    {
                        int d = (part / (int)Math.Pow(10, i)) % 10;
                        if (d == 0)
                        {
                            if (sb.Length > 0) zero = true;
                        }
                        else
                        {
                            if (zero) { sb.Append(Digits[0]); zero = false; }
                            sb.Append(Digits[d]).Append(Units[i]);
                        }
                    }
                    sb.Append(Sections[section]);
                    if (needZero) sb.Append(Digits[0]);
                    result.Insert(0, sb.ToString());
                }
                needZero = part > 0 && part < 1000;
                value /= 10000;
                section++;
            }
            return result.ToString();
        }
    }
}
