/*
 * Holds one member relationship row with MemberID, ParentID, Life_Line, Life_Level and
 * HasChildren. The string getters return string.Empty for null, and Clone copies all five fields
 * into a new instance.
 */
using System;

namespace PRINENOR.BizComponents.Member.Entities.Models
{
    [Serializable]
    public class MemberRelationshipInfo
    {
        /// <summary>
        /// Unlike the other classes here, this class has no RID field.
        /// </summary>
        private string _MemberID;
        private string _ParentID;
        private string _Life_Line;
        /// <summary>
        /// No link between Life_Level and Life_Line or ParentID is kept, and each value is stored
        /// as set.
        /// </summary>
        private int _Life_Level;
        /// <summary>
        /// HasChildren is a string, not a bool, and nothing here sets it from any child records or
        /// checks its value.
        /// </summary>
        private string _HasChildren;

        public string MemberID
        {
            get { return _MemberID == null ? string.Empty : _MemberID; }
            set { _MemberID = value; }
        }
        public string ParentID
        {
            get { return _ParentID == null ? string.Empty : _ParentID; }
            set { _ParentID = value; }
        }
        public string Life_Line
        {
            get { return _Life_Line == null ? string.Empty : _Life_Line; }
            set { _Life_Line = value; }
        }
        public int Life_Level
        {
            get { return _Life_Level; }
            set { _Life_Level = value; }
        }
        public string HasChildren
        {
            get { return _HasChildren == null ? string.Empty : _HasChildren; }
            set { _HasChildren = value; }
        }

        public MemberRelationshipInfo Clone()
        {
            MemberRelationshipInfo info = new MemberRelationshipInfo();
            info.MemberID = this.MemberID;
            info.ParentID = this.ParentID;
            info.Life_Line = this.Life_Line;
            info.Life_Level = this.Life_Level;
            info.HasChildren = this.HasChildren;
            return info;
        }
    }
}
