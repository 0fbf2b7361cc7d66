/*
 * Maps an order status code, one of the OrderStatus string constants, to a Chinese label. Unlike
 * the enum-based converters, both overloads switch directly on the string, so matching is exact
 * and case-sensitive with no parsing step. The second overload adds HTML font colors to the
 * forward order states and the closed state.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// 订单状态的转换器
    /// </summary>
    public class OrderStatusConverter
    {
        /// <summary>
        /// 订单状态的转换器
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value)
        {
            // For example, "110" gives 配货中, while "110 " with a trailing space matches no case and
            // is returned as given.
            switch (value)
            {
                case OrderStatus.Daiqueren:
                    return "待确认";
                case OrderStatus.Peihuozhong:
                    return "配货中";
                case OrderStatus.Shangjia_yifahuo:
                    // The shipped-by-shop code is shown as 已发货, which is shorter than the 商家已发货
                    // text in its constant's doc comment.
                    return "已发货";
                case OrderStatus.Guke_yishouhuo:
                    return "已收货";
                case OrderStatus.Tuihuoshenqingzhong:
                    return "退货申请中";
                case OrderStatus.Tuihuozhong:
                    return "退货中";
                case OrderStatus.Guke_yifahuo:
                    return "顾客已发货";
                case OrderStatus.Shangjia_yishouhuo:
                    return "商家已收货";
                case OrderStatus.Yiguanbi:
                    return "已关闭";

                default:
                    // Unknown codes come back unchanged. A null value also reaches this line,
                    // since no case matches null, and value.ToString() then throws
                    // NullReferenceException.
                    return value.ToString();
            }
        }

        /// <summary>
        /// 订单状态的转换器
        /// </summary>
        /// <param name="value"></param>
        /// <param name="showColor"></param>
        /// <returns></returns>
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            switch (value)
            {
                // Forward states move from black for pending, through orange and blue, to green
                // for received.
                case OrderStatus.Daiqueren:
                    return "<font color='#000000'>待确认</font>";
                case OrderStatus.Peihuozhong:
                    return "<font color='orange'>配货中</font>";
                case OrderStatus.Shangjia_yifahuo:
                    return "<font color='blue'>已发货</font>";
                case OrderStatus.Guke_yishouhuo:
                    return "<font color='green'>已收货</font>";
                case OrderStatus.Tuihuoshenqingzhong:
                    // The four return-flow states are returned as plain labels with no font tag,
                    // unlike the other states in this overload.
                    return "退货申请中";
                case OrderStatus.Tuihuozhong:
                    return "退货中";
                case OrderStatus.Guke_yifahuo:
                    return "顾客已发货";
                case OrderStatus.Shangjia_yishouhuo:
                    return "商家已收货";
                case OrderStatus.Yiguanbi:
                    // Closed orders are grey.
                    return "<font color='#aaaaaa'>已关闭</font>";
                default:
                    return value.ToString();
            }
        }
    }
}
