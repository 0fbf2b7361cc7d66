/*
 * Manages friend links and their image file. Delete loads the record, deletes the row, then
 * removes LinkItem_Image from the friend link folder. ClearResources removes only the file, and
 * UpdateImage stores a new file name.
 */
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 友情链接
    /// </summary>
    public class FriendlinkItem : BizBase<FriendlinkItemInfo, DataAccess.CM.FriendlinkItem>
    {
        /// <summary>
        /// 删除记录及其图片文件
        /// </summary>
        public override bool Delete(int id, ref string errorInfo)
        {
            // Read before deletion because the image name is needed after the row is gone; a
            // missing record fails without touching any file.
            FriendlinkItemInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            if (!base.Delete(id, ref errorInfo))
            {
                return false;
            }
            DeleteFiles(ResourceConfig.GetFriendlinkPhyRootFolder(), info.LinkItem_Image);
            return true;
        }

        /// <summary>
        /// 删除图片的文件
        /// </summary>
        public bool ClearResources(int id, ref string errorInfo)
        {
            FriendlinkItemInfo info = dal.GetEntity(id);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            DeleteFiles(ResourceConfig.GetFriendlinkPhyRootFolder(), info.LinkItem_Image);
            return true;
        }

        public bool UpdateImage(string id, string image)
        {
            // int.Parse throws on a non-integer id.
            return dal.UpdateColumn(int.Parse(id), "LinkItem_Image", image);
        }
    }
}
