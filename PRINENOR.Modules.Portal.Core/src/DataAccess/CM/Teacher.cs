/*
 * Maps teachers to the prefixed CM_Teacher table, keyed by RID and named by Teacher_Name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 教师（表 va_Portal_CM_Teacher）
    /// </summary>
    public class Teacher : TableDAO<TeacherInfo>
    {
        public Teacher() : base("CM_Teacher", "RID", "Teacher_Name")
        {
        }
    }
}
