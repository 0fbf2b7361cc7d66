/*
 * Turns a non-negative amount string into Chinese capital-numeral money text. MoneyToChinese
 * rounds the amount to two decimals and splits it into yuan, jiao and fen. It passes the yuan to
 * IntegerToChinese, which walks four-digit groups from the lowest upward. Each group's text is put
 * in front of what is already built, followed by its section word.
 */
using System;
using System.Globalization;
using System.Text;

namespace PRINENOR.Utils
{
    /// <summary>
    /// 金额工具：把金额写成中文大写（如 1203.50 得“壹仟贰佰零叁元伍角整”）。
    /// </summary>
    public class MoneyHelper
    {
        /// <summary>
        /// Indexed by digit value 0 to 9.
        /// </summary>
        private const string Digits = "零壹贰叁肆伍陆柒捌玖";
        /// <summary>
        /// Indexed by a digit's position inside a four-digit group: ones, tens, hundreds,
        /// thousands.
        /// </summary>
        private static readonly string[] Units = { "", "拾", "佰", "仟" };
        /// <summary>
        /// Indexed by group number counted from the lowest group; the ones group takes no suffix.
        /// </summary>
        private static readonly string[] Sections = { "", "万", "亿", "万亿" };

        /// <summary>
        /// 非负金额串（两位小数）的中文大写。
        /// </summary>
        public string MoneyToChinese(string money)
        {
            // Invariant culture makes "." the decimal point, and non-numeric text throws
            // FormatException. Math.Round on a decimal rounds halves to even, so 0.125 becomes
            // 0.12.
            decimal value = Math.Round(decimal.Parse(money, CultureInfo.InvariantCulture), 2);
            long yuan = (long)Math.Floor(value);
            // For 1203.50 this gives yuan 1203 and cents 50, so jiao is 5 and fen is 0.
            int cents = (int)Math.Round((value - yuan) * 100);
            int jiao = cents / 10, fen = cents % 10;

            StringBuilder text = new StringBuilder();
            if (yuan > 0)
            {
                text.Append(IntegerToChinese(yuan)).Append("元");
            }
            if (jiao > 0)
            {
                text.Append(Digits[jiao]).Append("角");
            }
            else if (yuan > 0 && fen > 0)
            {
                // Bridges a missing jiao between yuan and fen: 12.05 gives 壹拾贰元零伍分.
                text.Append("零");
            }
            if (fen > 0)
            {
                text.Append(Digits[fen]).Append("分");
            }
            if (text.Length == 0)
            {
                // Only reached when yuan, jiao and fen are all zero, as for "0" or "0.004".
                return "零元整";
            }
            if (fen == 0)
            {
                // 整 closes every result without fen, including one that ends in jiao.
                text.Append("整");
            }
            return text.ToString();
        }

        private static string IntegerToChinese(long number)
        {
            StringBuilder text = new StringBuilder();
            int section = 0;
            bool needZero = false;
            while (number > 0)
            {
                int part = (int)(number % 10000);
                StringBuilder partText = new StringBuilder();
                bool zero = false;
                for (int i = 0; i < 4; i++)
                {
                    // The digit at position i counts from the right: i = 0 is ones, i = 3 is
                    // thousands.
                    int digit = part / (int)Math.Pow(10, i) % 10;
                    if (digit == 0)
                    {
                        // Zeros below the group's lowest nonzero digit are dropped. A run of zeros
                        // between nonzero digits yields a single 零, as in 1003 giving 壹仟零叁.
                        if (partText.Length > 0) zero = true;
                    }
                    else
                    {
                        // Inserting at index 0 in reverse order leaves the text as digit, then
                        // unit, then the optional 零.
                        partText.Insert(0, (zero ? "零" : "")).Insert(0, Units[i]).Insert(0, Digits[digit]);
                        zero = false;
                    }
                }
                if (part > 0)
                {
                    text.Insert(0, partText.ToString() + Sections[section] + (needZero ? "零" : ""));
                    // The 零 is added when the next higher group is inserted. For 100005, group 5
                    // sets this flag, and group 10 then yields 壹拾万零伍.
                    needZero = part < 1000;
                }
                else if (text.Length > 0)
                {
                    // An all-zero group adds no section word but still asks for one 零. This only
                    // happens once some lower text exists, so 100000000 gives just 壹亿.
                    needZero = true;
                }
                number /= 10000;
                section++;
            }
            return text.ToString();
        }
    }
}
