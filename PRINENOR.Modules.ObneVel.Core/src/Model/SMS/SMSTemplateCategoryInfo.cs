/*
 * Holds one category as plain string properties with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model.SMS
{
    /// <summary>
    /// SMSTemplateCategoryInfo
    /// </summary>
    [Serializable]
    public class SMSTemplateCategoryInfo
    {
        public string Category_Code { get; set; }
        public string Category_Name { get; set; }
        /// <summary>
        /// A string rather than a bool, so callers must compare its stored text.
        /// </summary>
        public string Is_SysDefine { get; set; }
        public string Shop_Code { get; set; }
        public string Status { get; set; }
    }
}
