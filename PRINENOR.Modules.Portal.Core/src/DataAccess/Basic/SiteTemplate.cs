/*
 * Maps site templates to the prefixed SiteTemplate table. If Template_Code is not an int property,
 * RID is used as the identity column.
 */
using PRINENOR.Modules.Portal.Core.Models.Basic;

namespace PRINENOR.Modules.Portal.Core.DataAccess.Basic
{
    /// <summary>
    /// 网站模板（表 va_Portal_SiteTemplate）
    /// </summary>
    public class SiteTemplate : TableDAO<SiteTemplateInfo>
    {
        public SiteTemplate() : base("SiteTemplate", "Template_Code", "Template_Name")
        {
        }
    }
}
