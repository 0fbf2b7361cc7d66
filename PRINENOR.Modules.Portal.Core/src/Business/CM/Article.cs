/*
 * Manages articles, whose image exists in three sizes and whose optional attachment lives in its
 * own folder. Delete reads the record, removes the row, then removes the s, m and l image copies
 * and the attachment. DeleteFiles skips values starting with http or https. The Update methods
 * write one column by id and throw on a non-integer id.
 */
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Core.Business.CM
{
    /// <summary>
    /// 文章：图片存于文章图片目录的 s、m、l 下，附件存于附件目录（以 http:// 开头的为外部地址，不在本站）
    /// </summary>
    public partial class Article : BizBase<ArticleInfo, DataAccess.CM.Article>
    {
        /// <summary>
        /// 删除文章及其图片、附件
        /// </summary>
        public override bool Delete(int articleID, ref string errorInfo)
        {
            ArticleInfo info = dal.GetEntity(articleID);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            if (!base.Delete(articleID, ref errorInfo))
            {
                return false;
            }
            // Runs only after the row delete succeeded, so a failed delete leaves every file in
            // place.
            DeleteFiles(ResourceConfig.GetArticleImagesPhyRootFolder(), info.Article_Image, "s", "m", "l");
            DeleteFiles(ResourceConfig.GetArticleAttachmetsPhyRootFolder(), info.Attachment);
            return true;
        }

        /// <summary>
        /// 删除文章图片的文件（s、m、l 三种尺寸）
        /// </summary>
        public bool ClearResources(int articleID, ref string errorInfo)
        {
            ArticleInfo info = dal.GetEntity(articleID);
            if (info == null)
            {
                errorInfo = "该记录不存在或已经删除！";
                return false;
            }
            // Only the three image sizes are removed, not the attachment; the Article_Image column
            // keeps its value.
            DeleteFiles(ResourceConfig.GetArticleImagesPhyRootFolder(), info.Article_Image, "s", "m", "l");
            return true;
        }

        public bool UpdateImage(string articleID, string image)
        {
            return dal.UpdateColumn(int.Parse(articleID), "Article_Image", image);
        }

        public bool UpdateAttachment(string articleID, string attachment)
        {
            return dal.UpdateColumn(int.Parse(articleID), "Attachment", attachment);
        }

        /// <summary>
        /// 锁定（1）或解锁（0）文章
        /// </summary>
        public bool UpdateLockedStatus(string articleID, string isLocked)
        {
            // isLocked is written as given, so callers pass 1 or 0.
            return dal.UpdateColumn(int.Parse(articleID), "Is_Locked", isLocked);
        }
    }
}
