/*
 * Serializable member level row; Level_Value is a byte, so it ranges from 0 to 255, and Is_Default
 * is a string flag.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// MemberLevelDictInfo
    /// </summary>
    [Serializable]
    public class MemberLevelDictInfo
    {
        public string Level_Code { get; set; }
        public string Level_Name { get; set; }
        public byte Level_Value { get; set; }
        public string Status { get; set; }
        public string Is_Default { get; set; }
    }
}
