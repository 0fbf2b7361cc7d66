/*
 * Maps ads to the prefixed CM_Ad table, keyed by Ad_ID and named by Ad_Name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 广告（表 va_Portal_CM_Ad）
    /// </summary>
    public class Ad : TableDAO<AdInfo>
    {
        public Ad() : base("CM_Ad", "Ad_ID", "Ad_Name")
        {
        }
    }
}
