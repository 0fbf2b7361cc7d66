using System;

namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    public partial class ShoppingCartItemInfo
    {
        /// <summary>
        /// 商品品牌（044 flashsale_settle 由商品带入）
        /// </summary>
        public int Brand_ID { get; set; }
    }
}
