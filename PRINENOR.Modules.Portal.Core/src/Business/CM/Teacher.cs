/*
 * Manages teacher records and their photo file. Delete loads the record, removes the row, then
 * removes the photo from the teacher folder. ClearResources removes only the file, leaving
 * Teacher_Photo set, and UpdateImage writes a new photo name.
 */
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 教师（团队成员）
    /// </summary>
    public class Teacher : BizBase<TeacherInfo, DataAccess.CM.Teacher>
    {
        /// <summary>
        /// 删除记录及其图片文件
        /// </summary>
        public override bool Delete(int id, ref string errorInfo)
        {
            TeacherInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            // A failed row delete returns early, so the photo stays on disk and errorInfo holds
            // the base message.
            if (!base.Delete(id, ref errorInfo))
            {
                return false;
            }
            DeleteFiles(ResourceConfig.GetTeacherPhyRootFolder(), info.Teacher_Photo);
            return true;
        }

        /// <summary>
        /// 删除图片的文件
        /// </summary>
        public bool ClearResources(int id, ref string errorInfo)
        {
            TeacherInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            DeleteFiles(ResourceConfig.GetTeacherPhyRootFolder(), info.Teacher_Photo);
            return true;
        }

        public bool UpdateImage(string id, string image)
        {
            // The id arrives as a string and must parse as an integer.
            return dal.UpdateColumn(int.Parse(id), "Teacher_Photo", image);
        }
    }
}
