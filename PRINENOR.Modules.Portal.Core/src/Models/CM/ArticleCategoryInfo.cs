/*
 * Holds one node of the article category tree, linked upward by Parent_ID. For category 5 under
 * root category 1, the path reads |1|5|.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 文章分类（栏目）；Category_Path 为自根到本分类的ID路径，如 |1|5|
    /// </summary>
    [Serializable]
    public class ArticleCategoryInfo
    {
        public int Category_ID { get; set; }
        public int Parent_ID { get; set; }
        public string Category_Name { get; set; }
        public string Category_ENName { get; set; }
        public string Category_Image { get; set; }
        public string Category_Path { get; set; }
        public int Order_Index { get; set; }
        public int IsLastNode { get; set; }
    }
}
