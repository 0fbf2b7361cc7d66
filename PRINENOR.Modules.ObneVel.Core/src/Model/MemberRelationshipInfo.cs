/*
 * Links one member to a parent member, with Life_Line, Life_Level and a HasChildren string; it is
 * a plain record with no logic.
 */
using System;

namespace PRINENOR.Modules.ObneVel.Core.Model
{
    /// <summary>
    /// MemberRelationshipInfo
    /// </summary>
    [Serializable]
    public class MemberRelationshipInfo
    {
        public string MemberID { get; set; }
        public string ParentID { get; set; }
        public string Life_Line { get; set; }
        public int Life_Level { get; set; }
        public string HasChildren { get; set; }
    }
}
