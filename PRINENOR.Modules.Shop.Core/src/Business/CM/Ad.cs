/*
 * Reads and updates rows of Shop_Ads, keyed by Ad_ID, through one static TableGateway: single
 * lookups, row conversion, top-N and paged lists, counts, deletes, sort order and click counting.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Core.Business.CM
{
    /// <summary>
    /// 广告
    /// </summary>
    public partial class Ad
    {
        private static readonly TableGateway<AdInfo> ads = new TableGateway<AdInfo>("Shop_Ads", "Ad_ID");

        /// <summary>
        /// 取广告；没有时返回空广告（Ad_ID为0）
        /// </summary>
        public AdInfo GetEntity(int adID)
        {
            return ads.GetEntity(adID);
        }

        public AdInfo ConvertDataRowToEntity(DataRow dr)
        {
            return TableGateway<AdInfo>.FromRow(dr);
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            // Uses the gateway overload that takes topN, so only the first rows under the given
            // filter and order come back.
            return ads.GetDataList(topN, sqlFilter, orderBy);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return ads.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return ads.GetDataListCnt(sqlFilter);
        }

        public bool Delete(int adID, ref string errorInfo)
        {
            if (!ads.Delete(adID))
            {
                errorInfo = "广告不存在或已经删除！";
                return false;
            }
            return true;
        }

        public bool UpdateOrderIndex(int adID, int orderIndex)
        {
            // Returns true only when a row with that Ad_ID was changed.
            return ads.UpdateFields("Order_Index=@Order_Index", "Ad_ID=@Ad_ID", null,
                TableGateway<AdInfo>.MakeParam("@Order_Index", orderIndex), TableGateway<AdInfo>.MakeParam("@Ad_ID", adID)) > 0;
        }

        /// <summary>
        /// 点击数加1
        /// </summary>
        public bool UpdateHits(int adID)
        {
            // The increment happens inside the UPDATE itself, so the stored count rises by one
            // without being read first, e.g. 41 becomes 42; false when no ad has that ID.
            return ads.UpdateFields("Hits=Hits+1", "Ad_ID=@Ad_ID", null, TableGateway<AdInfo>.MakeParam("@Ad_ID", adID)) > 0;
        }
    }
}
