/*
 * Adds a computed read-only IsLastNode to the partial GiftCategoryInfo; with no backing field, it
 * adds nothing to the serialized state.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Models
{
    public partial class GiftCategoryInfo
    {
        /// <summary>
        /// 是否末级分类（YesNo："1" 是）。礼品分类只有一级（va_GiftCategories 无上级与路径），每个分类都是末级。
        /// </summary>
        public string IsLastNode
        {
            // Has no setter, so code that assigns IsLastNode will not compile against this class,
            // unlike the settable IsLastNode on MerchantCategoryInfo.
            get { return "1"; }
        }
    }
}
