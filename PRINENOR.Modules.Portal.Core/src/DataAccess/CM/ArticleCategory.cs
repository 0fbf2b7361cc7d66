/*
 * Maps article categories to the prefixed CM_ArticleCategory table, with Category_ID as the key
 * and Category_Name as the name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 文章分类（表 va_Portal_CM_ArticleCategory）
    /// </summary>
    public class ArticleCategory : TableDAO<ArticleCategoryInfo>
    {
        public ArticleCategory() : base("CM_ArticleCategory", "Category_ID", "Category_Name")
        {
        }
    }
}
