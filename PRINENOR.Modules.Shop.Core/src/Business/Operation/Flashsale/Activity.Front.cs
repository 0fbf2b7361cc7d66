/*
 * Adds the front-end top-N flash sale list to Activity. It reads through the gateway declared in
 * the other part of the class.
 */
using System.Data;

namespace PRINENOR.Modules.Shop.Core.Business.Operation.Flashsale
{
    public partial class Activity
    {
        /// <summary>
        /// 前台的抢购活动列表：按条件与排序取前 topN 个
        /// </summary>
        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return activities.GetDataList(topN, sqlFilter, orderBy);
        }
    }
}
