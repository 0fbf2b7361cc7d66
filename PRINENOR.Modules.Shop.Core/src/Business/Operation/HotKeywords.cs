/*
 * Records and maintains hot search words, each unique by its content within a type. Take is the
 * search-time path: it first tries to raise the count of an existing word, and inserts a new row
 * with count 1 only when no row matched. The admin methods add with a duplicate check, update,
 * delete and list, and report failures through a ref errorInfo.
 */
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
            // A null or empty word is not recorded and returns false.
            if (string.IsNullOrEmpty(words)) return false;
            // The update is tried first, so a word that is already known costs one statement. The
            // insert below runs only when zero rows matched.
            int n = keywords.UpdateFields("Keywords_SearchCnt=Keywords_SearchCnt+1", "Keywords_Content=@Words AND Keywords_Type=@Category", null,
                TableGateway<HotKeywordsInfo>.MakeParam("@Words", words),
                TableGateway<HotKeywordsInfo>.MakeParam("@Category", keywordsType));
            if (n > 0) return true;
            // New rows start with a count of 1, empty link fields and Order_Index 0.
            return keywords.Insert(new HotKeywordsInfo { Keywords_Content = words, Keywords_Type = keywordsType, Keywords_SearchCnt = 1, Keywords_Link = string.Empty, Link_OpenType = string.Empty, Order_Index = 0 }) > 0;
        }

        /// <summary>
        /// 后台添加热门词（同一类别下不能重复）
        /// </summary>
        public bool Add(HotKeywordsInfo info, ref string errorInfo)
        {
            // The same content may exist under another type, because only the content and type
            // pair is checked.
            if (keywords.Exists("Keywords_Content=@Words AND Keywords_Type=@Type",
                TableGateway<HotKeywordsInfo>.MakeParam("@Words", info.Keywords_Content), TableGateway<HotKeywordsInfo>.MakeParam("@Type", info.Keywords_Type)))
            {
                errorInfo = "热门词“" + info.Keywords_Content + "”已经存在！";
                return false;
            }
            info.RID = keywords.Insert(info);
            return info.RID > 0;
        }

        public bool Update(HotKeywordsInfo info, ref string errorInfo)
        {
            // Update writes without the content and type check that Add makes. A false from the
            // gateway is reported as a missing word.
            if (!keywords.Update(info))
            {
                errorInfo = "热门词不存在或已经删除！";
                return false;
            }
            return true;
        }

        public bool Delete(int rid, ref string errorInfo)
        {
            if (!keywords.Delete(rid))
            {
                errorInfo = "热门词不存在或已经删除！";
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取热门词；没有时返回空对象（RID为0）
        /// </summary>
        public HotKeywordsInfo GetEntity(int rid)
        {
            return keywords.GetEntity(rid);
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            return keywords.GetDataList(currPage, pageSize, sqlFilter, orderBy);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return keywords.GetDataListCnt(sqlFilter);
        }

        public DataTable GetTopXDataList(int topN, string sqlFilter, string orderBy)
        {
            return keywords.GetDataList(topN, sqlFilter, orderBy);
        }
    }
}
