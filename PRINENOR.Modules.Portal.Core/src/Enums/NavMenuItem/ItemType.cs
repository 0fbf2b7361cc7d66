/*
 * Defines where a navigation menu item sits, header "1" or footer "2", and lists both codes with
 * the header first.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Portal.Core.Enums.NavMenuItem
{
    /// <summary>
    /// 导航菜单位置
    /// </summary>
    public class ItemType
    {
        /// <summary>顶部导航</summary>
        public const string Header = "1";
        /// <summary>底部导航</summary>
        public const string Footer = "2";

        public static List<string> GetList()
        {
            return new List<string> { Header, Footer };
        }
    }
}
