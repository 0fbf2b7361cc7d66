/*
 * Makes a field-by-field copy; because the item holds only numbers and strings, edits to the copy
 * leave the original unchanged.
 */
namespace PRINENOR.Modules.Shop.Core.Models.Sale
{
    public partial class OrderItemInfo
    {
        /// <summary>
        /// 复制一份订单明细
        /// </summary>
        public OrderItemInfo Clone()
        {
            return (OrderItemInfo)MemberwiseClone();
        }
    }
}
