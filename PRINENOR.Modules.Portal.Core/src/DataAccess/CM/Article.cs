/*
 * Maps articles to the prefixed CM_Article table, keyed by Article_ID, with Title used as the name
 * column.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 文章（表 va_Portal_CM_Article）
    /// </summary>
    public partial class Article : TableDAO<ArticleInfo>
    {
        public Article() : base("CM_Article", "Article_ID", "Title")
        {
        }
    }
}
