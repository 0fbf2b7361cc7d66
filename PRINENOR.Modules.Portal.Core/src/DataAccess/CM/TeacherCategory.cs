/*
 * Maps teacher categories to the prefixed CM_TeacherCategory table, with Category_ID as the key
 * and Category_Name as the name.
 */
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.DataAccess.CM
{
    /// <summary>
    /// 教师分类（表 va_Portal_CM_TeacherCategory）
    /// </summary>
    public class TeacherCategory : TableDAO<TeacherCategoryInfo>
    {
        public TeacherCategory() : base("CM_TeacherCategory", "Category_ID", "Category_Name")
        {
        }
    }
}
