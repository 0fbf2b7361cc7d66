/*
 * Maps ad zones to the prefixed CM_AdZone table, with Zone_ID as the key and Zone_Name as the
 * name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 广告位（表 va_Portal_CM_AdZone）
    /// </summary>
    public class AdZone : TableDAO<AdZoneInfo>
    {
        public AdZone() : base("CM_AdZone", "Zone_ID", "Zone_Name")
        {
        }
    }
}
