/*
 * Holds one hot search keyword with its type, search count, optional link, how that link opens,
 * and a sort position.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Operation
{
    /// <summary>
    /// 热门搜索词（表 va_Shop_HotKeywords）；Keywords_Type 1 为商品搜索
    /// </summary>
    [Serializable]
    public partial class HotKeywordsInfo
    {
        public int RID { get; set; }
        public string Keywords_Content { get; set; }
        public string Keywords_Type { get; set; }
        public int Keywords_SearchCnt { get; set; }
        public string Keywords_Link { get; set; }
        public string Link_OpenType { get; set; }
        public int Order_Index { get; set; }
    }
}
