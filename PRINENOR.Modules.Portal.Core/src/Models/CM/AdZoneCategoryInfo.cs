/*
 * Holds one ad zone category as an integer ID and a name, with no logic.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 广告位分类
    /// </summary>
    [Serializable]
    public class AdZoneCategoryInfo
    {
        public int Category_ID { get; set; }
        public string Category_Name { get; set; }
    }
}
