/*
 * Adds a pass-through query that returns the first topN rows matching sqlFilter, sorted by
 * orderBy, from the data layer.
 */
using System.Data;

namespace PRINENOR.Modules.Portal.Core.Business
{
    public partial class BizBase<T, D>
    {
        /// <summary>
        /// 按条件与排序取前 topN 条
        /// </summary>
        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return dal.GetTopXDataList(topN, sqlFilter, orderBy);
        }
    }
}
