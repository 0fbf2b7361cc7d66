/*
 * Lists the order status codes as string constants and turns a code into a label, optionally
 * coloured with an HTML font tag for list pages. GetList returns them in the declared order, from
 * WaitConfirm through Closed.
 */
using System.Collections.Generic;

namespace PRINENOR.Modules.Shop.Core.Enums.Order
{
    /// <summary>
    /// 订单状态（va_Shop_Orders.Order_Status）
    /// </summary>
    public class Status
    {
        /// <summary>担保交易：订单已创建，待确认</summary>
        public const string WaitConfirm = "103";
        /// <summary>实时交易：订单已创建，待支付/待确认</summary>
        public const string WaitPay = "107";
        /// <summary>配货中</summary>
        public const string Preparing = "110";
        /// <summary>已发货</summary>
        public const string Shipped = "113";
        /// <summary>已完成（已签收）</summary>
        public const string Finished = "116";
        /// <summary>已关闭</summary>
        public const string Closed = "203";

        public static List<string> GetList()
        {
            return new List<string> { WaitConfirm, WaitPay, Preparing, Shipped, Finished, Closed };
        }
    }
}

namespace PRINENOR.Modules.Shop.Core.Enums.Order.Converter
{
    public class StatusConverter
    {
        public static string Convert_Value_ToText(string value, bool showColor)
        {
            string text;
            switch (value)
            {
                case Status.WaitConfirm: text = "待确认"; break;
                case Status.WaitPay: text = "待付款"; break;
                case Status.Preparing: text = "配货中"; break;
                case Status.Shipped: text = "已发货"; break;
                case Status.Finished: text = "已完成"; break;
                case Status.Closed: text = "已关闭"; break;
                default: return value;
            }
            // Colour rule: Closed is grey, Finished is green, and every other known status is
            // orange. For example, "113" with showColor gives <font color='#ff6600'>已发货</font>.
            // Unknown codes have already returned bare above.
            return showColor ? "<font color='" + (value == Status.Closed ? "#aaaaaa" : value == Status.Finished ? "green" : "#ff6600") + "'>" + text + "</font>" : text;
        }
    }
}
