/*
 * Handles the admin side of product tags: lookup, count, add, update and delete. Each method
 * reports failure through a ref errorInfo string, which it leaves untouched on success. Tag names
 * are kept unique by a name check that runs before each add or rename.
 */
using System;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 商品标签的维护（043 commodity/producttag_edit、producttag_editlist）
    /// </summary>
    public partial class ProductTag
    {
        /// <summary>
        /// 取标签；没有时返回空标签（Tag_ID为0）
        /// </summary>
        public ProductTagInfo GetEntity(int tagID)
        {
            return tags.GetEntity(tagID);
        }

        public int GetDataListCnt(string sqlFilter)
        {
            return tags.GetDataListCnt(sqlFilter);
        }

        public bool Add(ProductTagInfo info, ref string errorInfo)
        {
            // The existence check and the insert are two separate statements. Any existing tag
            // with this name blocks the add.
            if (tags.Exists("Tag_Name=@Name", TableGateway<ProductTagInfo>.MakeParam("@Name", info.Tag_Name)))
            {
                errorInfo = "标签“" + info.Tag_Name + "”已经存在！";
                return false;
            }
            info.Tag_ID = tags.Insert(info);
            // Success means the gateway returned a positive new key, which is also stored in info.
            return info.Tag_ID > 0;
        }

        public bool Update(ProductTagInfo info, string oldTagName, ref string errorInfo)
        {
            // The name check runs only when the name has changed, and it excludes the tag's own
            // row by Tag_ID. An unchanged name goes straight to the update.
            if (info.Tag_Name != oldTagName && tags.Exists("Tag_Name=@Name AND Tag_ID<>@ID",
                TableGateway<ProductTagInfo>.MakeParam("@Name", info.Tag_Name), TableGateway<ProductTagInfo>.MakeParam("@ID", info.Tag_ID)))
            {
                errorInfo = "标签“" + info.Tag_Name + "”已经存在！";
                return false;
            }
            return tags.Update(info);
        }

        public bool Delete(int tagID, ref string errorInfo)
        {
            // A false from the gateway, for example for an unknown id, is reported as a tag that
            // does not exist or was already deleted.
            if (!tags.Delete(tagID))
            {
                errorInfo = "标签不存在或已经删除！";
                return false;
            }
            return true;
        }
    }
}
