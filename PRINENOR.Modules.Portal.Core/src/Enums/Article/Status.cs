/*
 * Defines the three article status codes as the strings "1" to "3" (unpublished, published,
 * closed) and lists them in that order for choices and checks.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Portal.Core.Enums.Article
{
    /// <summary>
    /// 文章状态
    /// </summary>
    public class Status
    {
        /// <summary>未发布</summary>
        public const string UnReleased = "1";
        /// <summary>已发布</summary>
        public const string Released = "2";
        /// <summary>已关闭</summary>
        public const string Closed = "3";

        public static List<string> GetList()
        {
            return new List<string> { UnReleased, Released, Closed };
        }
    }
}
