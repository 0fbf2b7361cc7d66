/*
 * Maps ad zone categories to the prefixed CM_AdZoneCategory table, with Category_ID as the key and
 * Category_Name as the name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 广告位分类（表 va_Portal_CM_AdZoneCategory）
    /// </summary>
    public class AdZoneCategory : TableDAO<AdZoneCategoryInfo>
    {
        public AdZoneCategory() : base("CM_AdZoneCategory", "Category_ID", "Category_Name")
        {
        }
    }
}
