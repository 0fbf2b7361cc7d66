/*
 * Holds the static tag gateway that the admin and product-link parts of ProductTag share. It also
 * offers an unpaged tag list with a filter and order supplied by the caller.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 商品标签
    /// </summary>
    public partial class ProductTag
    {
        private static readonly TableGateway<ProductTagInfo> tags = new TableGateway<ProductTagInfo>("Shop_ProductTags", "Tag_ID");

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return tags.GetDataList(sqlFilter, orderBy);
        }
    }
}
