/*
 * Serializable merchant category row holding parent code, path, level and order; unlike in
 * GiftCategoryInfo, IsLastNode here is a settable string whose value comes from whoever fills the
 * object.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    /// <summary>
    /// MerchantCategoryInfo
    /// </summary>
    [Serializable]
    public class MerchantCategoryInfo
    {
        public string Category_Code { get; set; }
        public string Category_Name { get; set; }
        public string Parent_Code { get; set; }
        public string Category_Path { get; set; }
        public int Category_Level { get; set; }
        public string IsLastNode { get; set; }
        public int Order_Index { get; set; }
        public string Is_SysDefine { get; set; }
        public string Status { get; set; }
    }
}
