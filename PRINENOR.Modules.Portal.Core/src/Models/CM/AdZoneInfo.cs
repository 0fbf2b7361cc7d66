/*
 * Holds one ad zone record as plain properties. Zone_ID is the integer key, and the default ad
 * fields are plain strings.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 广告位
    /// </summary>
    [Serializable]
    public class AdZoneInfo
    {
        public int Zone_ID { get; set; }
        public int Category_ID { get; set; }
        public string Zone_Name { get; set; }
        public string Zone_Desc { get; set; }
        public string DefaultAd { get; set; }
        public string DefaultAdLink { get; set; }
    }
}
