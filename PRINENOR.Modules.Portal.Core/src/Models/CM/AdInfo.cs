/*
 * Holds one advertisement record: the zone it belongs to, the file and link it shows, and its time
 * window and hit limit.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 广告
    /// </summary>
    [Serializable]
    public class AdInfo
    {
        public int Ad_ID { get; set; }
        public int Zone_ID { get; set; }
        public string Ad_Name { get; set; }
        public string Ad_Type { get; set; }
        public string Ad_FilePath { get; set; }
        public string Ad_BgImage { get; set; }
        public string Ad_BgColor { get; set; }
        public string Ad_Link { get; set; }
        public string Ad_Target { get; set; }
        /// <summary>
        /// Width and height are strings, not numbers, so any unit or an empty value is stored
        /// exactly as given.
        /// </summary>
        public string Ad_Width { get; set; }
        public string Ad_Height { get; set; }
        public DateTime Ad_BeginTime { get; set; }
        public DateTime Ad_EndTime { get; set; }
        public int Ad_MaxHits { get; set; }
        public string Ad_State { get; set; }
        public DateTime Add_Time { get; set; }
        public int Order_Index { get; set; }
    }
}
