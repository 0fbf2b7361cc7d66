/*
 * Holds one teacher record. Age and sex are stored as strings, not numbers or enums, and the
 * adding operator is kept by both code and name.
 */
using System;

namespace PRINENOR.Modules.Portal.Core.Models.CM
{
    /// <summary>
    /// 教师（团队成员）
    /// </summary>
    [Serializable]
    public class TeacherInfo
    {
        public int RID { get; set; }
        public int Category_ID { get; set; }
        public string Teacher_Name { get; set; }
        public string Teacher_Sex { get; set; }
        public string Teacher_Age { get; set; }
        public string BeGoodAt { get; set; }
        public string Teacher_Intro { get; set; }
        public string Teacher_Photo { get; set; }
        /// <summary>
        /// Status is a plain string, and this type does not check it against a fixed list.
        /// </summary>
        public string Status { get; set; }
        public DateTime Add_Date { get; set; }
        public string Add_Operator_Code { get; set; }
        public string Add_Operator_Name { get; set; }
    }
}
