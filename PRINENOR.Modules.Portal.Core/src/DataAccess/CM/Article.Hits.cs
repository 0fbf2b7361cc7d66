/*
 * Adds one to an article's Hits count, treating NULL as zero, and returns true only when a row
 * with that Article_ID exists.
 */
namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    public partial class Article
    {
        /// <summary>
        /// 点击数加一（列 Hits，db/044_shop_front.sql）
        /// </summary>
        public bool UpdateHits(int articleID)
        {
            return Execute("UPDATE " + TableName + " SET Hits=ISNULL(Hits,0)+1 WHERE Article_ID=@ID", null, Param("ID", articleID)) > 0;
        }
    }
}
