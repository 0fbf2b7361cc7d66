/*
 * Adds a call that raises an article's hit count by one through the data layer.
 */
namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    public partial class Article
    {
        /// <summary>
        /// 文章被查看一次：点击数加一
        /// </summary>
        public bool UpdateHits(int articleID)
        {
            return dal.UpdateHits(articleID);
        }
    }
}
