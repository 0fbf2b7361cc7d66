/*
 * Defines which site a navigation item belongs to, desktop "1" or mobile "2", and lists the two
 * codes in that order.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Portal.Core.Enums.NavMenuItem
{
    /// <summary>
    /// 导航菜单所属站点
    /// </summary>
    public class SiteType
    {
        /// <summary>电脑网站</summary>
        public const string PC = "1";
        /// <summary>手机网站</summary>
        public const string Mobile = "2";

        public static List<string> GetList()
        {
            return new List<string> { PC, Mobile };
        }
    }
}
