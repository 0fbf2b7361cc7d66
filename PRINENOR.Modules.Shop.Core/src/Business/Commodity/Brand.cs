/*
 * Manages Shop_Brands rows, keyed by Brand_ID. Add refuses an empty or already used name before
 * inserting and returns the new ID. Lookups and lists pass straight to a shared TableGateway.
 */
using System;
using System.Data;
using PRINENOR.Modules.Shop.Core.DataAccess;
using PRINENOR.Modules.Shop.Core.Models.Commodity;

namespace PRINENOR.Modules.Shop.Core.Business.Commodity
{
    /// <summary>
    /// 品牌
    /// </summary>
    public partial class Brand
    {
        private static readonly TableGateway<BrandInfo> brands = new TableGateway<BrandInfo>("Shop_Brands", "Brand_ID");

        public bool Add(BrandInfo info, out int brandID, out string errorInfo)
        {
            errorInfo = null;
            brandID = 0;
            if (string.IsNullOrEmpty(info.Brand_Name))
            {
                errorInfo = "品牌名称不能为空！";
                return false;
            }
            // The name is compared against existing rows as a parameter; a name already stored
            // returns false with brandID still 0.
            if (brands.Exists("Brand_Name=@Name", TableGateway<BrandInfo>.MakeParam("@Name", info.Brand_Name)))
            {
                errorInfo = "品牌“" + info.Brand_Name + "”已经存在！";
                return false;
            }
            // The new ID goes to both the out parameter and info; a result of 0 or less counts as
            // failure.
            brandID = info.Brand_ID = brands.Insert(info);
            return brandID > 0;
        }

        /// <summary>
        /// 取品牌；没有时返回空品牌（Brand_ID为0）
        /// </summary>
        public BrandInfo GetEntity(int brandID)
        {
            return brands.GetEntity(brandID);
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            return brands.GetDataList(sqlFilter, orderBy);
        }
    }
}
