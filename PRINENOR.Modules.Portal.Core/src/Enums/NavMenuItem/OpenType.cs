/*
 * Holds the link target values for a navigation item as HTML target keywords. Unlike the ad
 * version, its list puts Self before Blank.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Portal.Core.Enums.NavMenuItem
{
    /// <summary>
    /// 导航链接的打开方式
    /// </summary>
    public class OpenType
    {
        /// <summary>原窗口</summary>
        public const string Self = "_self";
        /// <summary>新窗口</summary>
        public const string Blank = "_blank";

        public static List<string> GetList()
        {
            return new List<string> { Self, Blank };
        }
    }
}
