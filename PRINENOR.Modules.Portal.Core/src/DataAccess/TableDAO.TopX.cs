/*
 * Returns the first topN rows that match the filter, optionally ordered. Without orderBy, SQL
 * Server does not fix which rows TOP returns.
 */
using System.Data;

namespace PRINENOR.Modules.Portal.Core.DataAccess
{
    /// <summary>
    /// 前几条记录（商城前台的文章、栏目、友情链接列表）
    /// </summary>
    public partial class TableDAO<T>
    {
        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return Query("SELECT TOP " + topN + " * FROM " + TableName + Where(sqlFilter) + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy), null);
        }
    }
}
