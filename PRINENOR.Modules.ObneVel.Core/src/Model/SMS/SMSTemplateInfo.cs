/*
 * Holds one template as plain auto-properties with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>
    /// SMSTemplateInfo
    /// </summary>
    [Serializable]
    public class SMSTemplateInfo
    {
        public string Title { get; set; }
        public int RID { get; set; }
        public string Shop_Code { get; set; }
        public string Shop_Name { get; set; }
        /// <summary>
        /// Has the same name and type as SMSTemplateCategoryInfo.Category_Code, but nothing here
        /// checks that a matching category exists.
        /// </summary>
        public string Category_Code { get; set; }
        public string Content { get; set; }
        public DateTime Create_Date { get; set; }
        public string Operator_Code { get; set; }
        public string Operator_Name { get; set; }
        public string Status { get; set; }
    }
}
