/*
 * Data holder for an advert zone; its Zone_ID is the value that AdInfo.Zone_ID refers to.
 */
using System;

namespace PRINENOR.Modules.Shop.Core.Models.CM
{
    /// <summary>
    /// 广告区域（表 va_Shop_AdZones）
    /// </summary>
    [Serializable]
    public partial class AdZoneInfo
    {
        public int Zone_ID { get; set; }
        public string Zone_Name { get; set; }
        public string Zone_Image { get; set; }
        public int Zone_Width { get; set; }
        public int Zone_Height { get; set; }
        public string Zone_Desc { get; set; }
        public string Status { get; set; }
    }
}
