/*
 * Serializable data holder for one advert; Zone_ID links it to an AdZoneInfo, and all fields are
 * plain auto-properties.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.CM
{
    /// <summary>
    /// 广告（表 va_Shop_Ads）
    /// </summary>
    [Serializable]
    public partial class AdInfo
    {
        public int Ad_ID { get; set; }
        public int Zone_ID { get; set; }
        public string Ad_Name { get; set; }
        public string Ad_Image { get; set; }
        public string Ad_BgImage { get; set; }
        public string Ad_Link { get; set; }
        public DateTime Ad_BeginTime { get; set; }
        public DateTime Ad_EndTime { get; set; }
        public int Order_Index { get; set; }
        public int Hits { get; set; }
        public string Status { get; set; }
    }
}
