/*
 * Holds the two HTML link target keywords an ad link may use, and lists them for selection.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Portal.Core.Enums.Ad
{
    /// <summary>
    /// 广告链接的打开方式
    /// </summary>
    public class OpenType
    {
        /// <summary>新窗口</summary>
        public const string Blank = "_blank";
        /// <summary>原窗口</summary>
        public const string Self = "_self";

        /// <summary>
        /// Builds a new list on each call, in the order Blank then Self.
        /// </summary>
        public static List<string> GetList()
        {
            return new List<string> { Blank, Self };
        }
    }
}
