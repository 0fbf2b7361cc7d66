/*
 * Looks up advertising zones in Shop_AdZones by Zone_ID through a single static TableGateway.
 */
using System;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.CM;

namespace PRINENOR.Modules.Shop.Core.Business.CM
{
    /// <summary>
    /// 广告区域
    /// </summary>
    public partial class AdZone
    {
        private static readonly TableGateway<AdZoneInfo> zones = new TableGateway<AdZoneInfo>("Shop_AdZones", "Zone_ID");

        /// <summary>
        /// 取广告区域；没有时返回空区域（Zone_ID为0）
        /// </summary>
        public AdZoneInfo GetEntity(int zoneID)
        {
            return zones.GetEntity(zoneID);
        }
    }
}
