/*
 * Holds one article: its text, display flags, SEO fields, status and creator. The flags and Status
 * are strings rather than bools or ints.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 文章
    /// </summary>
    [Serializable]
    public class ArticleInfo
    {
        public int Article_ID { get; set; }
        public int Category_ID { get; set; }
        public string Title { get; set; }
        public string Title_LinkURL { get; set; }
        public string Content { get; set; }
        public string Article_Image { get; set; }
        /// <summary>
        /// Because the flag fields are strings, whoever writes the record decides their true and
        /// false values; this type does not fix them.
        /// </summary>
        public string Article_Image_Is_ShowInView { get; set; }
        public string Is_Highlight { get; set; }
        public string Is_SetTop { get; set; }
        public string Is_Headline { get; set; }
        public string Summary { get; set; }
        public string Article_Author { get; set; }
        public string Article_From { get; set; }
        public string Attachment { get; set; }
        public string SEO_Title { get; set; }
        public string SEO_Keywords { get; set; }
        public string SEO_Description { get; set; }
        /// <summary>
        /// Status is a free string, and nothing in this type limits it to a fixed set.
        /// </summary>
        public string Status { get; set; }
        public DateTime Create_Date { get; set; }
        public string Create_Operator_Code { get; set; }
        public string Create_Operator_Name { get; set; }
    }
}
