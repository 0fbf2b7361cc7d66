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
        public bool Take(string words, string category)
        {
            if (string.IsNullOrEmpty(words)) return false;
            int n = keywords.UpdateFields("Search_Count=Search_Count+1,Last_Search_Date=@Now", "Keywords=@Words AND Category=@Category", null,
                TableGateway<HotKeywordsInfo>.MakeParam("@Now", DateTime.Now),
                TableGateway<HotKeywordsInfo>.MakeParam("@Words", words),
                TableGateway<HotKeywordsInfo>.MakeParam("@Category", category));
            if (n > 0) return true;
            return keywords.Insert(new HotKeywordsInfo { Keywords = words, Category = category, Search_Count = 1, Order_Index = 0, Last_Search_Date = DateTime.Now }) > 0;
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return keywords.GetDataList(topN, sqlFilter, orderBy);
        }
    }
}
