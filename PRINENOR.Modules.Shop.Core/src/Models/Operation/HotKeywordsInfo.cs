using System;

namespace PRINENOR.Modules.Shop.Core.Models.Operation
{
    /// <summary>
    /// 热门搜索词（表 va_Shop_HotKeywords）
    /// </summary>
    [Serializable]
    public partial class HotKeywordsInfo
    {
        public int RID { get; set; }
        public string Keywords { get; set; }
        public string Category { get; set; }
        public int Search_Count { get; set; }
        public int Order_Index { get; set; }
        public DateTime Last_Search_Date { get; set; }
    }
}
