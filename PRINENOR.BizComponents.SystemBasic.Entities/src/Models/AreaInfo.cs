/*
 * Serializable bag of one area's fields with no logic; codes, names, status and even coordinates
 * are strings, so any parsing or checking happens outside this class.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// AreaInfo
    /// </summary>
    [Serializable]
    public class AreaInfo
    {
        public string Area_Code { get; set; }
        public string Parent_Code { get; set; }
        public string Area_Name { get; set; }
        public string Short_Name { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        /// <summary>
        /// A byte, so a level must fit in 0 to 255.
        /// </summary>
        public byte Area_Level { get; set; }
        public int Order_Index { get; set; }
        public string Status { get; set; }
    }
}
