using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Operation;

namespace PRINENOR.Modules.Shop.Core.Business.Operation
{
    /// <summary>
    /// 热门搜索词：前台每搜一次记一次（Take），后台维护
    /// </summary>
    public partial class HotKeywords
    {
        private static readonly TableGateway<HotKeywordsInfo> keywords = new TableGateway<HotKeywordsInfo>("Shop_HotKeywords", "RID");

        /// <summary>
        /// 记录一次搜索：已有该词（同一类别）时搜索次数加一，否则新增
        /// </summary>
        public bool Take(string words, string keywordsType)
        {
            if (string.IsNullOrEmpty(words)) return false;
            int n = keywords.UpdateFields("Keywords_SearchCnt=Keywords_SearchCnt+1", "Keywords_Content=@Words AND Keywords_Type=@Category", null,
                TableGateway<HotKeywordsInfo>.MakeParam("@Words", words),
                TableGateway<HotKeywordsInfo>.MakeParam("@Category", keywordsType));
            if (n > 0) return true;
            return keywords.Insert(new HotKeywordsInfo { Keywords_Content = words, Keywords_Type = keywordsType, Keywords_SearchCnt = 1, Keywords_Link = string.Empty, Link_OpenType = string.Empty, Order_Index = 0 }) > 0;
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return keywords.GetDataList(topN, sqlFilter, orderBy);
        }
    }
}
