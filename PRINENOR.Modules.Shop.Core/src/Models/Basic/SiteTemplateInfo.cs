/*
 * Serializable data holder for a site template record, with one auto-property per column.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.Basic
{
    /// <summary>
    /// 网站模板（表 va_Shop_SiteTemplates）；Template_Code 即 /shop/templates 下的目录名
    /// </summary>
    [Serializable]
    public class SiteTemplateInfo
    {
        public int RID { get; set; }
        public string Template_Code { get; set; }
        public string Template_Name { get; set; }
        public int Category_ID { get; set; }
        public string Template_Image { get; set; }
        public string Template_Author { get; set; }
        public string Template_Intro { get; set; }
        /// <summary>
        /// This is a non-nullable DateTime, so an unset date stays DateTime.MinValue.
        /// </summary>
        public DateTime Add_Date { get; set; }
    }
}
